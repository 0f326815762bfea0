/*
 * Reply holding one CursoPeriodo, created empty in advance, and a message that starts as empty
 * text.
 */
using PortalProject.Data.Business;

namespace PortalProject.Appli.ServiceResponse
{
	public class CursoResponse
	{
        public CursoPeriodo Curso { get; set; }

        public string Mensagem { get; set; }

        public CursoResponse()
        {
            Curso = new CursoPeriodo();
            Mensagem = "";
        }
    }
}
