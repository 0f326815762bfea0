/*
 * Reply listing Curso entities with a message. Both start empty, so omitted fields never come back
 * null.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class CursosResponse
    {
        public List<Curso> Cursos { get; set; }

        public string Mensagem { get; set; }

        public CursosResponse()
        {
            Cursos = new List<Curso>();
            Mensagem = "";
        }
    }
}
