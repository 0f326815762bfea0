/*
 * Request body wrapping a single SMSolicitacao under the Solicitacao property.
 */
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceRequest
{
    public class SolicitacaoRegistroRequest
    {
        public SMSolicitacao Solicitacao { get; set; }
    }
}
