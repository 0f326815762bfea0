/*
 * Request body with a solicitation id, a Comentario text, an IdTipoResultadoAvaliacao and the user
 * id.
 */
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceRequest
{
    public class SolicitacaoFinalizarRequest
    {
        public int IdSolicitacao { get; set; }

        public string Comentario { get; set; }

        public int IdTipoResultadoAvaliacao { get; set; }

        public int IdUsuario { get; set; }

    }
}
