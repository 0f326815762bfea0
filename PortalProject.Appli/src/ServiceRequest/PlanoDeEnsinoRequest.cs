/*
 * Request body pairing Autenticacao with a discipline code and an IdPlanoDeEnsinoPeriodoLetivo
 * string.
 */
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Appli.ServiceRequest
{
    public class PlanoDeEnsinoRequest
    {
        public Autenticacao Autenticacao { get; set; }

        public string CodigoDisciplina { get; set; }

        public string IdPlanoDeEnsinoPeriodoLetivo { get; set; }
    }
}
