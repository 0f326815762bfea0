/*
 * Reply listing STipoResultadoAvaliacao records under TiposResultadoAvaliacao, with a message.
 * Both begin empty, so a reply that omits either still deserializes into non-null values.
 */
using PortalProject.Appli.ViewModel;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class TipoResultadoAvResponse
    {
        public string Mensagem { get; set; }
        public List<STipoResultadoAvaliacao> TiposResultadoAvaliacao { get; set; }

        public TipoResultadoAvResponse()
        {
            this.Mensagem = "";
            this.TiposResultadoAvaliacao = new List<STipoResultadoAvaliacao>();
        }
    }
}
