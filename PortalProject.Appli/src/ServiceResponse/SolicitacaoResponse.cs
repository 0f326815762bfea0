/*
 * Reply listing SSolicitacao records with a message. The constructor sets both to empty values,
 * which stand whenever the JSON leaves them out.
 */
using System.Collections.Generic;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceResponse
{
	public class SolicitacaoResponse
	{
        public string Mensagem { get; set; }
        public List<SSolicitacao> Solicitacoes { get; set; }

        public SolicitacaoResponse()
        {
            this.Mensagem = "";
            this.Solicitacoes = new List<SSolicitacao>();
        }
    }
}
