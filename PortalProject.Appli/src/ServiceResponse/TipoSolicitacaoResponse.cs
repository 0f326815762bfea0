/*
 * Reply listing STipoSolicitacao records under TiposSolicitacao, with a message. The constructor
 * gives both empty values, which stand when the JSON omits them.
 */
using System.Collections.Generic;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceResponse
{
	public class TipoSolicitacaoResponse
	{
        public string Mensagem { get; set; }
        public List<STipoSolicitacao> TiposSolicitacao { get; set; }

        public TipoSolicitacaoResponse()
        {
            this.Mensagem = "";
            this.TiposSolicitacao = new List<STipoSolicitacao>();
        }
    }
}
