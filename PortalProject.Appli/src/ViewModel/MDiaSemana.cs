/*
 * One timetable slot for a discipline, with start and end times as strings; MHorario groups these
 * by weekday.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class MDiaSemana
    {
        public int CodigoHorario { get; set; }
        public String HoraFim { get; set; }
        public String HoraInicio { get; set; }
        public String NomeDisciplina { get; set; }
    }
}
