/*
 * Reply listing DisciplinaAtividade entities with a message. Both start empty, so fields absent
 * from the JSON stay empty rather than null.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class AtividadeResponse
    {
        public List<DisciplinaAtividade> Atividades { get; set; }
        public string Mensagem { get; set; }

        public AtividadeResponse()
        {
            Atividades = new List<DisciplinaAtividade>();
            Mensagem = "";
        }
    }
}
