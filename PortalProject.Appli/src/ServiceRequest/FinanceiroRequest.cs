/*
 * Request body pairing Autenticacao data with a single IdLan string.
 */
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Appli.ServiceRequest
{
    public class FinanceiroRequest
    {
        public Autenticacao Autenticacao { get; set; }

        public string IdLan { get; set; }
    }
}
