/*
 * Request body for posting a message under a topic. Parente, IdUsuario and IdTopico are integers,
 * so any left unset serialize as 0.
 */
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceRequest
{
    public class ComentarioRequest
    {
        public string Mensagem { get; set; }

        public int Parente { get; set; }

        public int IdUsuario { get; set; }

        public string IdTurmaDisc { get; set; }

        public int IdTopico { get; set; }
    }
}
