/*
 * Reply listing FDisciplina records. Its text field is named Message, not Mensagem, so the JSON
 * must use that name to fill it.
 */
using PortalProject.Appli.ViewModel;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class DisciplinaForumResponse
    {
        public List<FDisciplina> Disciplinas { get; set; }
        public string Message { get; set; }

        public DisciplinaForumResponse()
        {
            Disciplinas = new List<FDisciplina>();
            Message = "";
        }
    }
}
