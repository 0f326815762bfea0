/*
 * Attendance summary for one discipline; lesson count, absences and frequency are strings, with a
 * colour string alongside.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class MFrequencia
    {
        public String NomeDisciplina { get; set; }
        public String QuantidadeAulas { get; set; }
        public String Falta { get; set; }
        public String CodigoDisciplina { get; set; }
        public String FrequenciaDisciplina { get; set; }
        public String CorFrequencia { get; set; }

    }
}
