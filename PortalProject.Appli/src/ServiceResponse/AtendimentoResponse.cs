/*
 * Reply with a message and an SAtendimento list, both initialized to empty values. RequestService
 * still returns null for the whole object on failure.
 */
using System.Collections.Generic;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.ServiceResponse
{
    public class AtendimentoResponse
    {
        public string Mensagem { get; set; }
        public List<SAtendimento> Atendimentos { get; set; }

        public AtendimentoResponse()
        {
            this.Mensagem = "";
            this.Atendimentos = new List<SAtendimento>();
        }
    }
}
