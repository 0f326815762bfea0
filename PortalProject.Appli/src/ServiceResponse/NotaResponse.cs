/*
 * Reply listing Nota entities with a message. The constructor keeps both non-null when the JSON
 * omits them.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class NotaResponse
    {
        public List<Nota> Notas { get; set; }
        public string Mensagem { get; set; }

        public NotaResponse()
        {
            Notas = new List<Nota>();
            Mensagem = "";
        }
    }
}
