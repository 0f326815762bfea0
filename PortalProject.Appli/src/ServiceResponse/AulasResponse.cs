/*
 * Reply listing AulaS entities and a message. The constructor gives both empty values, so omitted
 * fields never read as null.
 */
using System.Collections.Generic;
using PortalProject.Data.Business;

namespace PortalProject.Appli.ServiceResponse
{
	public class AulasResponse
	{
        public List<AulaS> Aulas { get; set; }
        public string Mensagem { get; set; }

        public AulasResponse()
        {
            Aulas = new List<AulaS>();
            Mensagem = "";
        }
    }
}
