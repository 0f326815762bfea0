/*
 * Request body holding the requesting user's id and an integer IndicadorSituacao.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class SolicitacaoRequest
    {
        public int IdUsuarioSolicitante { get; set; }

        public int IndicadorSituacao { get; set; }
    }
}
