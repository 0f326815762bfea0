/*
 * Request body holding only the IdSolicitacao it concerns.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class AtendimentoRequest
    {
        public int IdSolicitacao { get; set; }
    }
}
