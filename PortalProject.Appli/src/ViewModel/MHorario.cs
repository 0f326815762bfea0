/*
 * Builds a weekly timetable grouped by day. The public constructor fetches the list of weekdays,
 * then for each day fetches its slots and adds them to a group titled with that day, exposing the
 * groups through All.
 */
using System.Collections.Generic;
using System.Linq;
using PortalProject.Appli.Factory;

namespace PortalProject.Appli.ViewModel
{
    public class MHorario:List<MDiaSemana>
    {
        public string Title { get; set; }
        public IList<MHorario> All { get; private set; }

        private MHorario(string title)
        {
            Title = title;
        }

        public MHorario()
        {
            var horarioApplication = FactoryApplication.GetInstance().getHorarioApplication();
            var diaSemanas = horarioApplication.RetornaDiasSemana();

            var grouping = new List<MHorario>();
            foreach (var diaSemana in diaSemanas)
            {
                // One application call per day, so seven days mean eight calls in all; a day with
                // no slots still gets an empty group.
                grouping.Add(new MHorario(diaSemana));
                var retHorario = horarioApplication.RetornaHorarios(diaSemana).ToList();
                foreach (var horario in retHorario)
                {
                    grouping.Last().Add(horario);
                }
   
            }
            All = grouping;
        }
    }
}
