/*
 * Reply listing Disciplina entities with a Message field. Both are pre-set to empty values for
 * replies that omit them.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class DisciplinaResponse
    {
        public List<Disciplina> Disciplinas { get; set; }
        public string Message { get; set; }

        public DisciplinaResponse()
        {
            Disciplinas = new List<Disciplina>();
            Message = "";
        }
    }
}
