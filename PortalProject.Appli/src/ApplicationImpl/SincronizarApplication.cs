/*
 * Pulls a student's course data from the portal web service and writes it into the local store
 * through per-entity application objects taken from FactoryApplication. BuscarCurso and
 * BuscarCursos post the Autenticacao as JSON with network credentials and always return a response
 * object. When a call fails, the exception text goes into that object's Mensagem instead of being
 * thrown. SincronizarDadosCurso and SincronizarDadosCursos call them first and change local data
 * only when Mensagem is empty, then add entities parent before child. Both report through a status
 * string rather than throwing: "Sucesso", "Nenhum dado retornado." or an exception's text.
 */
using Plugin.Connectivity;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Data.BancoDeDados;
using PortalProject.Data.Business;
using SQLite;
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;

namespace PortalProject.Appli.ApplicationImpl
{
    public class SincronizarApplication : ISincronizarApplication
    {
        private SQLiteConnection sqlConnection;

        /// <summary>
        /// These are resolved from FactoryApplication once for each SincronizarApplication
        /// instance, by the field initializers, which run before the constructor body.
        /// </summary>
        private IAtividadeApplication atividadeApplication = FactoryApplication.GetInstance().getAtividadeApplication();
        private IAulaApplication aulaApplication = FactoryApplication.GetInstance().getAulaApplication();
        private IAulaFrequenciaApplication frequenciaApplication = FactoryApplication.GetInstance().getAulaFrequenciaApplication();
        private ICursoApplication cursoApplication = FactoryApplication.GetInstance().getCursoApplication();
        private ICursoPeriodoApplication cursoPeriodoApplication = FactoryApplication.GetInstance().getCursoPeriodoApplication();
        private IDisciplinaApplication disciplinaApplication = FactoryApplication.GetInstance().getDisciplinaApplication();
        private IHorarioApplication horarioApplication = FactoryApplication.GetInstance().getHorarioApplication();
        private IMaterialApplication materialApplication = FactoryApplication.GetInstance().getMaterialApplication();
        private INotaApplication notaApplication = FactoryApplication.GetInstance().getNotaApplication();
        private IPeriodoLetivoApplication periodoApplication = FactoryApplication.GetInstance().getPeriodoLetivoApplication();
        private IProfessorApplication professorApplication = FactoryApplication.GetInstance().getProfessorApplication();
        private IAnotacaoApplication anotacaoApplication = FactoryApplication.GetInstance().getAnotacaoApplication();
        
        public SincronizarApplication()
        {
            // Gets the platform's SQLite connection through the Xamarin.Forms DependencyService,
            // so an IBancoDeDados implementation has to be registered before an instance is
            // created.
            this.sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        /// <summary>
        /// Fetches the current term of the student's course and stores its disciplines with
        /// everything under them, plus the term's timetable. A Mensagem sent by the service itself
        /// also counts as a failed fetch. Any exception while storing stops the walk and its text
        /// is returned, and entities added before that point are not removed here.
        /// </summary>
        public string SincronizarDadosCurso(Autenticacao autenticacao, bool atualizacao)
        {
            string ret = "";
            try
            {
                CursoResponse cursoResponse = BuscarCurso(autenticacao);

                // A failed fetch carries its error in Mensagem and leaves local data untouched.
                if (cursoResponse != null && String.IsNullOrEmpty(cursoResponse.Mensagem))
                {
                    // Clearing runs only after a successful fetch and before the course-period
                    // lookup and every insert. So codCursoPeriodo below is read from the database
                    // as it stands after clearing.
                    if (atualizacao.Equals(true))
                    {
                        FunctionUtils.LimparBanco(false);
                    }

                    // Copies the current term's code and description onto the Curso object. A
                    // reply without PeriodoAtual throws here, and the exception text is returned.
                    cursoResponse.Curso.CodigoPeriodoLetivo = cursoResponse.Curso.PeriodoAtual.CodigoPeriodoLetivo;
                    cursoResponse.Curso.DescricaoPeriodoLetivo = cursoResponse.Curso.PeriodoAtual.DescricaoPeriodoLetivo;

                    // Read once and stamped on every Disciplina and Horario to link them to the
                    // locally stored course period. A null result from RetornaCursoPeriodo throws
                    // here, before anything is inserted.
                    int codCursoPeriodo = cursoPeriodoApplication.RetornaCursoPeriodo().CodigoCursoPeriodo;

                    // Each discipline is added before its children, each Aula before its Materiais
                    // and each Material before its Anotacoes, so parents exist when children are
                    // added. A null child collection throws and ends the sync.
                    foreach (Disciplina disciplina in cursoResponse.Curso.PeriodoAtual.Disciplinas)
                    {
                        disciplina.CodigoCursoPeriodo = codCursoPeriodo;
                        ret += disciplinaApplication.Add(disciplina);

                        foreach (Professor professor in disciplina.Professores)
                        {
                            ret += professorApplication.Add(professor);
                        }

                        foreach (Aula aula in disciplina.Aulas)
                        {
                            ret += aulaApplication.Add(aula);
                            foreach (Material material in aula.Materiais)
                            {
                                ret += materialApplication.Add(material);
                                foreach (Anotacao anotacao in material.Anotacoes)
                                {
                                    ret += anotacaoApplication.Add(anotacao);
                                }
                            }
                        }

                        foreach (AulaFrequencia aulaFrequencia in disciplina.AulasFrequencia)
                        {
                            ret += frequenciaApplication.Add(aulaFrequencia);
                        }

                        foreach (Nota nota in disciplina.Notas)
                        {
                            // In pt-BR the comma is the decimal separator, so "7,5" parses to 7.5.
                            // Text that is not a pt-BR number throws FormatException, which ends
                            // the sync with its text.
                            CultureInfo culture = new CultureInfo("pt-BR");

                            // An empty string counts as zero. A null ValorAluno or ValorAvaliacao
                            // throws on Equals instead.
                            if (nota.ValorAluno.Equals(""))
                                nota.ValorAlunoD = Decimal.Zero;
                            else
                                nota.ValorAlunoD = decimal.Parse(nota.ValorAluno, culture.NumberFormat);

                            if (nota.ValorAvaliacao.Equals(""))
                                nota.ValorAvaliacaoD = Decimal.Zero;
                            else
                                nota.ValorAvaliacaoD = decimal.Parse(nota.ValorAvaliacao, culture.NumberFormat);

                            ret += notaApplication.Add(nota);
                        }

                        foreach (Atividade atividade in disciplina.Atividades)
                        {
                            ret += atividadeApplication.Add(atividade);
                        }

                    }

                    // Timetable entries hang off the term, not a discipline, so they are added
                    // after all disciplines, with the same codCursoPeriodo.
                    foreach (Horario horario in cursoResponse.Curso.PeriodoAtual.Horarios)
                    {
                        horario.CodigoCursoPeriodo = codCursoPeriodo;
                        ret += horarioApplication.Add(horario);
                    }
                    return "Sucesso";
                }
                else
                {
                    return "Nenhum dado retornado.";
                }
            }
            catch (Exception e)
            {
                // e.ToString() returns the exception type, message and stack trace, not only the
                // message.
                return e.ToString();
            }        
        }

        /// <summary>
        /// Replaces the locally stored courses and their terms with the list from the service.
        /// Returns "Sucesso", "Nenhum dado retornado." (a failed fetch, which keeps the stored
        /// rows) or the text of an exception.
        /// </summary>
        public string SincronizarDadosCursos(Autenticacao autenticacao)
        {
            string ret = "";
            try
            {
                CursosResponse cursoResponse = BuscarCursos(autenticacao);

                if (cursoResponse != null && String.IsNullOrEmpty(cursoResponse.Mensagem))
                {
                    // Both tables are emptied only after a successful fetch and before any insert.
                    // An exception during the inserts leaves only what was added before it.
                    cursoApplication.DeletaAll();
                    periodoApplication.DeletaAll();
                    foreach (Curso curso in cursoResponse.Cursos)
                    {
                        ret += cursoApplication.Add(curso);

                        // Each course's terms are added right after that course.
                        foreach (PeriodoLetivo periodoLetivo in curso.Periodos)
                        {
                            ret += periodoApplication.Add(periodoLetivo);
                        }
                    }
                    return "Sucesso";
                }
                else
                {
                    return "Nenhum dado retornado.";
                }
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        /// <summary>
        /// Posts the Autenticacao as JSON to PortalAluno/Curso and deserializes the reply into
        /// CursoResponse. It never returns null and never throws: every failure, including a null
        /// body, ends in the catch with the exception text in Mensagem.
        /// </summary>
        public CursoResponse BuscarCurso(Autenticacao autenticacao)
        {
            CursoResponse cursoResponse = new CursoResponse();
            try
            {
                string api = URLUtils.UrlServicoPortalAluno;
                string method = "PortalAluno/Curso";
                String userName = "ws";
                String password = "<password>";

                // The credentials are sent when the server asks for them. With
                // ClientCertificateOptions set to Manual and no certificate added, no client
                // certificate is offered.
                HttpClientHandler authenticationHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Manual
                };

                using HttpClient client = new HttpClient(authenticationHandler);
                // A reply larger than 99,999,999 bytes fails to buffer, and that failure lands in
                // Mensagem.
                client.MaxResponseContentBufferSize = 99999999;

                // The URL is built by plain concatenation, so UrlServicoPortalAluno must end with
                // a slash for the method path to form its own segment.
                Uri uri = new Uri(api + method);

                string param = Newtonsoft.Json.JsonConvert.SerializeObject(autenticacao);

                using var content = new StringContent(param, Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(uri, content).Result;

                // On a non-success status the CursoResponse built above is returned with the
                // status in Mensagem.
                if (response.IsSuccessStatusCode)
                {
                    // PostAsync and ReadAsStringAsync are both waited on through Result, which
                    // blocks the calling thread. Their failures arrive wrapped in
                    // AggregateException and are caught below like any other.
                    var json = response.Content.ReadAsStringAsync();

                    cursoResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<CursoResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                // Worked case: a body that is the JSON literal null deserializes to null and
                // throws here. The catch then swaps the null for a fresh CursoResponse that
                // carries the message.
                if (cursoResponse == null)
                    throw new Exception("Dados Inválidos.");

                return cursoResponse;
            }
            catch (Exception e)
            {
                // This check is needed because the deserialization above may already have set
                // cursoResponse to null.
                if (cursoResponse == null) cursoResponse = new CursoResponse();
                cursoResponse.Mensagem = e.ToString();
                return cursoResponse;
            }
        }

        /// <summary>
        /// Sends the same request as BuscarCurso, but to PortalAluno/Cursos, and returns the course
        /// list with each course's terms in CursosResponse. It follows the same rule of never
        /// returning null and never throwing.
        /// </summary>
        public CursosResponse BuscarCursos(Autenticacao autenticacao)
        {
            CursosResponse cursosResponse = new CursosResponse();
            try
            {
                string api = URLUtils.UrlServicoPortalAluno;
                string method = "PortalAluno/Cursos";
                String userName = "ws";
                String password = "<password>";

                HttpClientHandler authenticationHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Manual
                };

                using HttpClient client = new HttpClient(authenticationHandler);
                client.MaxResponseContentBufferSize = 99999999;

                Uri uri = new Uri(api + method);

                string param = Newtonsoft.Json.JsonConvert.SerializeObject(autenticacao);

                using var content = new StringContent(param, Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(uri, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync();

                    cursosResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<CursosResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                if (cursosResponse == null)
                    throw new Exception("Dados Inválidos.");

                return cursosResponse;
            }
            catch (Exception e)
            {
                if (cursosResponse == null) cursosResponse = new CursosResponse();
                cursosResponse.Mensagem = e.ToString();
                return cursosResponse;
            }
        }
    }
}
