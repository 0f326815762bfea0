/*
 * Reply listing Falta entities with a Message text. Both are initialized empty, so missing fields
 * stay non-null.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class FaltaResponse
    {
        public List<Falta> Faltas { get; set; }
        public string Message { get; set; }

        public FaltaResponse()
        {
            Message = "";
            Faltas = new List<Falta>();
        }
    }
}
