/*
 * Reply listing Horario entities and a message, each pre-set to an empty value for replies that
 * omit it.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceResponse
{
    public class HorarioResponse
    {
        public List<Horario> Horarios { get; set; }
        public string Mensagem { get; set; }

        public HorarioResponse()
        {
            Horarios = new List<Horario>();
            Mensagem = "";
        }
    }
}
