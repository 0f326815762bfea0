/*
 * Reply holding one Aula, created empty in advance, plus a message that starts as empty text.
 */
using PortalProject.Data.Business;

namespace PortalProject.Appli.ServiceResponse
{
    public class AulaResponse
    {
        public Aula Aula { get; set; }
        public string Mensagem { get; set; }

        public AulaResponse()
        {
            Aula = new Aula();
            Mensagem = "";
        }
    }
}
