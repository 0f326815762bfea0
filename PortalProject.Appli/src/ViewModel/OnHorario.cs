/*
 * Turns one timetable response into day groups. The public constructor passes the authentication
 * to the timetable application; when the reply has an empty message, it groups the returned slots
 * by DescricaoDiaSemana into one titled OnHorario per day, exposed through All, with the reply
 * text in Message.
 */
using System.Collections.Generic;
using System.Linq;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Data.Business;

namespace PortalProject.Appli.ViewModel
{
    public class OnHorario : List<Horario>
    {
        public string Title { get; set; }
        public IList<OnHorario> All { get; private set; }
        public string Message { get; private set; }

        private OnHorario(string title)
        {
            Title = title;
            
        }

        public OnHorario(Autenticacao autenticacao)
        {
            var all = new List<OnHorario>();
            var horarioApplication = FactoryApplication.GetInstance().getHorarioApplication();
            var response = horarioApplication.RetornarHorario(autenticacao);

            // As in OnAula, grouping runs only when the message is exactly empty, and Mensagem
            // must not be null.
            if (response.Mensagem.Equals(""))
            {
                if (!response.Horarios.Count().Equals(0)) {
                    // GroupBy keeps days in the order they first appear and keeps slot order
                    // within each day, so slots for Mon, Tue, Mon give Mon with two slots, then
                    // Tue.
                    var grouping = response.Horarios.GroupBy(x => x.DescricaoDiaSemana).ToList();
                    foreach (var group in grouping)
                    {
                        all.Add(new OnHorario(group.Key));
                        foreach (var item in group)
                        {
                            all.Last().Add(item);
                        }
                    }   
                }                
            }
         
            All = all;
            Message = response.Mensagem;
        }
    }
}
