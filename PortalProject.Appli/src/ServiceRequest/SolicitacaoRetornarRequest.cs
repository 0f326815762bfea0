/*
 * Request body carrying a solicitation id, the user id and a Resposta text.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class SolicitacaoRetornarRequest
    {
        public int IdSolicitacao { get; set; }

        public int IdUsuario { get; set; }

        public string Resposta { get; set; }
    }
}
