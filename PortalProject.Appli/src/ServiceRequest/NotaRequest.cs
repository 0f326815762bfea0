/*
 * Request body pairing Autenticacao data with an IdTurmaDisc string, the same shape as
 * AlunoRequest.
 */
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Appli.ServiceRequest
{
    public class NotaRequest
    {
        public Autenticacao Autenticacao { get; set; }
        public string IdTurmaDisc { get; set; }
    }
}
