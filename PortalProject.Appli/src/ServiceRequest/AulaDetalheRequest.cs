/*
 * Request body pairing Autenticacao data with the integer IdPlanoDeAula being queried.
 */
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Appli.ServiceRequest
{
    public class AulaDetalheRequest
    {
        public Autenticacao Autenticacao { get; set; }

        public int IdPlanoDeAula { get; set; }
    }
}
