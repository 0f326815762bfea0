/*
 * Reply holding Anotacao entities and a message. Both are pre-set, so a reply missing those fields
 * still yields an empty list and empty text.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class AnotacaoResponse
    {
        public List<Anotacao> Anotacoes { get; set; }
        public string Mensagem { get; set; }

        public AnotacaoResponse()
        {
            Anotacoes = new List<Anotacao>();
            Mensagem = "";
        }
    }
}
