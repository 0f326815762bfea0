using SQLite;
using System.Collections.Generic;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// A course of the student. Its terms arrive nested in Periodos and are stored in their own
    /// table.
    /// </summary>
    public class Curso
    {
        public string CodigoCurso { get; set; }
        public string NomeCurso { get; set; }

        [Ignore]
        public List<PeriodoLetivo> Periodos { get; set; }
    }
}
