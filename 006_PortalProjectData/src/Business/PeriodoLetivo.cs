using SQLite;
using System.Collections.Generic;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// A term of a course. The whole term's disciplines and timetable arrive nested in it.
    /// </summary>
    public class PeriodoLetivo
    {
        public string CodigoCurso { get; set; }
        public string CodigoPeriodoLetivo { get; set; }
        public string DescricaoPeriodoLetivo { get; set; }
        public int IdPerlet { get; set; }

        [Ignore]
        public List<Disciplina> Disciplinas { get; set; }
        [Ignore]
        public List<Horario> Horarios { get; set; }
    }
}
