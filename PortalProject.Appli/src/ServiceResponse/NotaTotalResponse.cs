/*
 * Reply listing DisciplinaNota entities under Notas, with a Message text. Both are pre-set to
 * empty values before deserialization.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class NotaTotalResponse
    {
        public List<DisciplinaNota> Notas { get; set; }
        public string Message { get; set; }
        public NotaTotalResponse()
        {
            Message = "";

            Notas = new List<DisciplinaNota>();
        }
    }
}
