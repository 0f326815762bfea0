using SQLite;
using System.Collections.Generic;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// A discipline of the chosen term. Its teachers, lessons, attendance, grades and activities
    /// arrive nested in it and are stored in their own tables.
    /// </summary>
    public class Disciplina
    {
        public string CodigoDisciplina { get; set; }
        public string NomeDisciplina { get; set; }
        public string SituacaoDisciplina { get; set; }
        public string CodigoTurma { get; set; }
        public string IdTurmaDisc { get; set; }
        public int IdPlanoDeEnsinoPeriodoLetivo { get; set; }
        public int CodigoCursoPeriodo { get; set; }

        [Ignore]
        public List<Professor> Professores { get; set; }
        [Ignore]
        public List<Aula> Aulas { get; set; }
        [Ignore]
        public List<AulaFrequencia> AulasFrequencia { get; set; }
        [Ignore]
        public List<Nota> Notas { get; set; }
        [Ignore]
        public List<Atividade> Atividades { get; set; }
    }
}
