/*
 * Reply listing MNotificacao records with a message. Both start empty, so a reply without them
 * still yields an empty list and empty text.
 */
using System.Collections.Generic;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceResponse
{
    public class NotificacaoResponse
    {
        public List<MNotificacao> Notificacoes { get; set; }
        public string Mensagem { get; set; }

        public NotificacaoResponse()
        {
            Notificacoes = new List<MNotificacao>();
            Mensagem = "";
        }
    }
}
