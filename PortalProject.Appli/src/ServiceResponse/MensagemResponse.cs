/*
 * Reply carrying only a message, which stays empty text unless the JSON sets it.
 */
namespace PortalProject.Appli.ServiceResponse
{
    public class MensagemResponse
    {
        public string Mensagem { get; set; }

        public MensagemResponse()
        {
            Mensagem = "";
        }
    }
}
