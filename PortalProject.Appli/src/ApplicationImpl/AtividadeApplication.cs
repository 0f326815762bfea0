/*
 * Manages activities in three ways: a save-or-update routine built on the inherited generic
 * repository, SQLite reads that join activities to their subject, and a POST to the portal service
 * that fetches activities for a subject. The local reads share one connection opened in the
 * constructor. The remote call builds its own HttpClient on each call and reports failures through
 * Mensagem rather than by throwing.
 */
using Newtonsoft.Json;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.BancoDeDados;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PortalProject.Appli.ApplicationImpl
{
    public class AtividadeApplication : GenericRepository<Atividade>, IAtividadeApplication
    {
        /// <summary>
        /// Connection shared by the local reads below; set once in the constructor.
        /// </summary>
        private SQLiteConnection sqlConnection;

        public AtividadeApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        /// <summary>
        /// Chooses between update and insert by looking the key up with the inherited Find. It
        /// returns whatever string Update or Add gives back, or an exception message when something
        /// throws.
        /// </summary>
        public string SalvarAtualizar(Atividade atividade)
        {
            string resultado = "";
            try
            {

                var atividadeBanco = Find(c => c.CodigoAtividade == atividade.CodigoAtividade);
                // Update runs only when a match exists and its key is above zero. If
                // CodigoAtividade 7 is already stored, the row is edited; a new key, or a stored
                // row whose key is 0, falls through to Add.
                if (atividadeBanco != null && atividadeBanco.FirstOrDefault() != null && atividadeBanco.FirstOrDefault().CodigoAtividade > 0)
                {
                    // editar
                    resultado = Update(atividade);
                }
                else
                {
                    // Unlike the outer catch, this one keeps the top-level message and not the
                    // inner exception's.
                    try
                    {
                        // A failed insert returns its message.
                        resultado = Add(atividade);
                    }
                    catch (System.Exception ex)
                    {
                        resultado = ex.Message;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Takes the inner exception's message when one exists, otherwise the exception's
                // own.
                resultado = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            }
            return resultado;
        }
        public IEnumerable<MAtividade> RetornaAtividades()
        {
            // The inner join drops activities whose CodigoDisciplina has no Disciplina row;
            // results are sorted with the latest DataFim first.
            SQLiteCommand comando = sqlConnection.CreateCommand("SELECT a.*, d.NomeDisciplina FROM Atividade as a INNER JOIN Disciplina as d ON a.CodigoDisciplina = d.CodigoDisciplina ORDER BY DataFim desc ");
            var atividades = comando.ExecuteQuery<MAtividade>();
            return atividades;
        }
        public Atividade GetById(int CodigoAtividade)
        {
            // Only six columns are read, so other Atividade properties keep their defaults.
            // IndicadorParticipacao 'S' becomes 'Sim'; any other value, null included, becomes
            // 'Não'.
            SQLiteCommand comando = sqlConnection.CreateCommand("SELECT DescricaoAtividade, DataFim, HoraFim, CASE WHEN IndicadorParticipacao = 'S' THEN 'Sim' ELSE 'Não' END as IndicadorParticipacao, SituacaoAtividade, CodigoAtividade FROM Atividade WHERE CodigoAtividade = " + CodigoAtividade.ToString() + " ");
            var atividades = comando.ExecuteQuery<Atividade>();
            // First throws InvalidOperationException when no row has this key, and nothing in this
            // method catches it.
            return atividades.First();
        }
        public IEnumerable<MAtividade> RetornaAtividadesEmAndamento()
        {
            // The status must match the text exactly, trailing period included; results are sorted
            // with the earliest DataFim first.
            SQLiteCommand comando = sqlConnection.CreateCommand("SELECT a.*, d.NomeDisciplina FROM Atividade as a INNER JOIN Disciplina as d ON a.CodigoDisciplina = d.CodigoDisciplina WHERE a.SituacaoAtividade = 'Em andamento.' ORDER BY DataFim ");
            var atividades = comando.ExecuteQuery<MAtividade>();
            return atividades;
        }

        /// <summary>
        /// Posts to Atividade/Atividades. A failed status or an exception puts its text
        /// in Mensagem.
        /// </summary>
        public AtividadeResponse RetornarAtividades(DisciplinaRequest disciplinaRequest)
        {
            // Created before the try so the catch has an object to put the error text into.
            AtividadeResponse atividadeResponse = new AtividadeResponse();
            try
            {

                var url = URLUtils.UrlServicoPortalAluno;
                var operation = "Atividade/Atividades";
                string username = "ws";
                string pass = "PASSWORD_PLACEHOLDER";


                HttpClientHandler handler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(username, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };

                using HttpClient httpClient = new HttpClient(handler);
                httpClient.MaxResponseContentBufferSize = 99999999;
                var endpoint = new Uri(url + operation);
                var json = JsonConvert.SerializeObject(disciplinaRequest);
                // serilizar o objeto para JSON
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                // converter
                using var result = httpClient.PostAsync(endpoint, content).Result;
                if (result.IsSuccessStatusCode)
                {
                    Task<string> jsonString = result.Content.ReadAsStringAsync();
                    atividadeResponse = JsonConvert.DeserializeObject<AtividadeResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + result.StatusCode);
                // A body of JSON null is turned into an exception so the caller gets an object
                // with Mensagem set.
                if (atividadeResponse == null) throw new Exception("Dados Inválidos.");
                return atividadeResponse;
            }
            catch (Exception ex)
            {
                // Null only when the reply deserialized to null; it is rebuilt so the message can
                // be stored.
                if (atividadeResponse == null) atividadeResponse = new AtividadeResponse();
                atividadeResponse.Mensagem = ex.ToString();
            }
            return atividadeResponse;
        }
    }
}
