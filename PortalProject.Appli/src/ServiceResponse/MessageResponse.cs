/*
 * Same shape as MensagemResponse: a single Mensagem field that starts empty.
 */
namespace PortalProject.Appli.ServiceResponse
{
	public class MessageResponse
	{
        public string Mensagem { get; set; }

        public MessageResponse()
        {
            Mensagem = "";
        }
    }
}
