// Part of the stand-in that replaces the app's three REST services (stubs/PortalServer): what the
// server holds, read from dados.json at the start and changed in memory for the run. The records
// are the app's own entities and view models, with the few keys the services keep beside them.
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System.Collections.Generic;
using System.Linq;
using UsuarioAutenticado = IntegracaoServicoRESTPortable.Helpers.Usuario;

namespace PortalServer
{
    public class DadosPortal
    {
        public List<AlunoPortal> Alunos { get; set; } = new List<AlunoPortal>();
        /// <summary>
        /// Classmates of each class-discipline, keyed by IdTurmaDisc.
        /// </summary>
        public Dictionary<string, List<MAluno>> Colegas { get; set; } = new Dictionary<string, List<MAluno>>();
        /// <summary>
        /// Forum topics (Parente 0) and replies (Parente is the post answered).
        /// </summary>
        public List<FTopico> Topicos { get; set; } = new List<FTopico>();
        public List<ComentarioAnexoRequest> AnexosForum { get; set; } = new List<ComentarioAnexoRequest>();
        public List<SetorPortal> Setores { get; set; } = new List<SetorPortal>();
        public List<STipoResultadoAvaliacao> TiposResultadoAvaliacao { get; set; } = new List<STipoResultadoAvaliacao>();
        public List<SolicitacaoPortal> Solicitacoes { get; set; } = new List<SolicitacaoPortal>();

        /// <summary>
        /// Gives every nested list that dados.json leaves out an empty one, as the app's offline
        /// sync walks them all.
        /// </summary>
        public void Completar()
        {
            foreach (var aluno in Alunos)
            {
                aluno.Cursos = aluno.Cursos ?? new List<Curso>();
                aluno.Notificacoes = aluno.Notificacoes ?? new List<MNotificacao>();
                aluno.Boletos = aluno.Boletos ?? new List<BoletoAluno>();
                foreach (var curso in aluno.Cursos)
                {
                    curso.Periodos = curso.Periodos ?? new List<PeriodoLetivo>();
                    foreach (var periodo in curso.Periodos)
                    {
                        periodo.Disciplinas = periodo.Disciplinas ?? new List<Disciplina>();
                        periodo.Horarios = periodo.Horarios ?? new List<Horario>();
                    }
                }
                foreach (var disciplina in aluno.Disciplinas())
                {
                    disciplina.Professores = disciplina.Professores ?? new List<Professor>();
                    disciplina.Aulas = disciplina.Aulas ?? new List<Aula>();
                    disciplina.AulasFrequencia = disciplina.AulasFrequencia ?? new List<AulaFrequencia>();
                    disciplina.Notas = disciplina.Notas ?? new List<Nota>();
                    disciplina.Atividades = disciplina.Atividades ?? new List<Atividade>();
                    foreach (var aula in disciplina.Aulas)
                        aula.Materiais = aula.Materiais ?? new List<Material>();
                }
                foreach (var material in aluno.Materiais())
                    material.Anotacoes = material.Anotacoes ?? new List<Anotacao>();
            }
            foreach (var solicitacao in Solicitacoes)
            {
                solicitacao.Atendimentos = solicitacao.Atendimentos ?? new List<SAtendimento>();
                solicitacao.Anexos = solicitacao.Anexos ?? new List<MArquivo>();
            }
        }
    }

    /// <summary>
    /// A student: the sign-in user with the password, and everything the student's replies hold.
    /// Lessons, their access flag and the notes sit in the student's own courses.
    /// </summary>
    public class AlunoPortal : UsuarioAutenticado
    {
        public string Senha { get; set; }
        public List<Curso> Cursos { get; set; }
        public List<MNotificacao> Notificacoes { get; set; }
        public List<BoletoAluno> Boletos { get; set; }
        /// <summary>
        /// Accesses counted by PlanoDeAula/AulaAcesso, keyed by CodigoAula.
        /// </summary>
        public Dictionary<int, int> AcessosAula { get; set; } = new Dictionary<int, int>();

        public IEnumerable<Disciplina> Disciplinas()
        {
            return Cursos.SelectMany(c => c.Periodos).SelectMany(p => p.Disciplinas);
        }

        public IEnumerable<Aula> Aulas()
        {
            return Disciplinas().SelectMany(d => d.Aulas);
        }

        public IEnumerable<Material> Materiais()
        {
            return Aulas().SelectMany(a => a.Materiais);
        }

        public IEnumerable<Anotacao> Anotacoes()
        {
            return Materiais().SelectMany(m => m.Anotacoes);
        }
    }

    /// <summary>
    /// A payment slip as the list shows it, with the slip's own fields for its PDF.
    /// </summary>
    public class BoletoAluno : MBoletoLancamento
    {
        public MBoleto Boleto { get; set; }
    }

    public class SetorPortal : SSetor
    {
        public List<STipoSolicitacao> Tipos { get; set; } = new List<STipoSolicitacao>();
    }

    /// <summary>
    /// A request with its owner, state (1 em atendimento, 4 fechada, 5 finalizada), sector, type,
    /// attendance history, attachments and evaluation.
    /// </summary>
    public class SolicitacaoPortal : SSolicitacao
    {
        public int IdUsuarioSolicitante { get; set; }
        public int IdSituacao { get; set; }
        public int IdSetor { get; set; }
        public int IdTipoSolicitacao { get; set; }
        public List<SAtendimento> Atendimentos { get; set; }
        public List<MArquivo> Anexos { get; set; }
        public int IdTipoResultadoAvaliacao { get; set; }
        public string Comentario { get; set; }
    }
}
