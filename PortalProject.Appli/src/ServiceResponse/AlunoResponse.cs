/*
 * Reply holding MAluno records and a message. The constructor keeps both non-null when the JSON
 * omits them.
 */
using System.Collections.Generic;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceResponse
{
    public class AlunoResponse
    {
        public List<MAluno> Alunos { get; set; }
        public string Mensagem { get; set; }

        public AlunoResponse()
        {
            Alunos = new List<MAluno>();
            Mensagem = "";
        }
    }
}
