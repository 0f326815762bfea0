/*
 * Request body pairing the caller's Autenticacao data with an IdTurmaDisc string.
 */
using IntegracaoServicoRESTPortable.Helpers;

namespace PortalProject.Appli.ServiceRequest
{
    public class AlunoRequest
    {
        public Autenticacao Autenticacao { get; set; }
        public string IdTurmaDisc { get; set; }
    }
}
