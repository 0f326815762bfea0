/*
 * Reply listing SSetor records with a message. Both are initialized, so omitted fields never read
 * as null.
 */
using System.Collections.Generic;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceResponse
{
	public class SetorResponse
	{
        public string Mensagem { get; set; }
        public List<SSetor> Setores { get; set; }

        public SetorResponse()
        {
            this.Mensagem = "";
            this.Setores = new List<SSetor>();
        }
    }
}
