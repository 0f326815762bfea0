using SQLite;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// The course and term the student chose, with ControleOnline "On" or "Off". The service's
    /// course reply carries the current term in PeriodoAtual.
    /// </summary>
    public class CursoPeriodo
    {
        [PrimaryKey, AutoIncrement]
        public int CodigoCursoPeriodo { get; set; }
        public string CodigoCurso { get; set; }
        public string NomeCurso { get; set; }
        public string CodigoPeriodoLetivo { get; set; }
        public string DescricaoPeriodoLetivo { get; set; }
        public int IdPerlet { get; set; }
        public string ControleOnline { get; set; }

        [Ignore]
        public PeriodoLetivo PeriodoAtual { get; set; }
    }
}
