/*
 * Request body holding an IdTurmaDisc string and an integer Parente.
 */
namespace PortalProject.Appli.ServiceRequest
{
    public class TopicoRequest
    {
        public string IdTurmaDisc { get; set; }

        public int Parente { get; set; }
    }
}
