/*
 * Reply listing FTopico records with a Message text. Both start empty, so omitted fields stay
 * non-null.
 */
using PortalProject.Appli.ViewModel;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class TopicoResponse
    {
        public List<FTopico> Topicos { get; set; }
        public string Message { get; set; }

        public TopicoResponse()
        {
            Message = "";

            Topicos = new List<FTopico>();
        }
    }
}
