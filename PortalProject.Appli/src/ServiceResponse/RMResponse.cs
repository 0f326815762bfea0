/*
 * Reply carrying one NumRegistroRM string and a message, both starting as empty text.
 */
namespace PortalProject.Appli.ServiceResponse
{
    public class RMResponse
    {
        public string NumRegistroRM { get; set; }

        public string Mensagem { get; set; }
        
        public RMResponse()
        {
            NumRegistroRM = "";
            Mensagem = "";
        }
    }
}
