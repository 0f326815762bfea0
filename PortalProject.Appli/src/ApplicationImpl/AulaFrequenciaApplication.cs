/*
 * Keeps attendance records in the local SQLite database, reads them back as per-discipline totals
 * or as absence lists, and fetches attendance data from the student portal web service. Writes go
 * through the generic repository's Find, Update and Add. The read queries run raw SQL on the
 * connection taken in the constructor. The totals query computes each discipline's percentage as
 * text, which is parsed back to a decimal to pick a colour. Each web call builds its own HTTP
 * client and blocks for the reply; on any failure it returns a response object whose message field
 * holds the exception text instead of throwing.
 */
using SQLite;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using PortalProject.Appli.ViewModel;
using System.Collections.Generic;
using PortalProject.Appli.ApplicationInterface;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Newtonsoft.Json;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Data.BancoDeDados;
using PortalProject.Appli.Utils;
using System.Net;


namespace PortalProject.Appli.ApplicationImpl
{
    public class AulaFrequenciaApplication : GenericRepository<AulaFrequencia>, IAulaFrequenciaApplication
    {

        #region Atributos
        /// <summary>
        /// Shared by the raw queries below; it comes from the IBancoDeDados implementation
        /// registered with DependencyService, so construction fails when none is registered.
        /// </summary>
        SQLiteConnection sqlConnection;
        #endregion

        #region Construtor
        public AulaFrequenciaApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Callers get text rather than an exception: whatever Update or Add returns, or the error
        /// message if either step throws.
        /// </summary>
        public string SalvarAtualizar(PortalProject.Data.Business.AulaFrequencia aulaFrequencia)
        {
            string msgErro = "";

            try
            {
                var aulaFrequenciaBanco = base.Find(x => x.CodigoAulaFrequencia == aulaFrequencia.CodigoAulaFrequencia);
                // The update branch is taken only for a stored row with a positive code,
                // otherwise the record is added.
                if (aulaFrequenciaBanco != null && aulaFrequenciaBanco.FirstOrDefault() != null && aulaFrequenciaBanco.FirstOrDefault().CodigoAulaFrequencia > 0)
                {
                    msgErro = base.Update(aulaFrequencia);
                }
                else
                {
                    msgErro = base.Add(aulaFrequencia);
                }
            }
            catch (Exception e)
            {
                // Only one level of InnerException is unwrapped; deeper causes are not reached.
                msgErro = e.InnerException == null ? e.Message : e.InnerException.Message;
            }

            return msgErro;
        }

        public IEnumerable<MFrequencia> RetornaFrequencia()
        {
            // Per discipline, QuantidadeAulas sums the lessons, Falta sums the Frequencia column,
            // and FrequenciaDisciplina is Falta / lessons * 100 as text with two decimals. The
            // CAST to FLOAT avoids integer division: 3 over 40 gives '7.50' instead of 0. Because
            // of the LEFT JOIN, records whose discipline is not stored all fall into one group
            // with a null code and name.
            SQLiteCommand cmd = sqlConnection.CreateCommand($"SELECT disc.NomeDisciplina as NomeDisciplina, SUM(aula.QuantidadeAulas) as QuantidadeAulas, SUM(aula.Frequencia) as Falta, disc.CodigoDisciplina as CodigoDisciplina, printf('%.2f', CAST(SUM(aula.Frequencia) AS FLOAT) / SUM(aula.QuantidadeAulas) * 100) as FrequenciaDisciplina FROM AulaFrequencia as aula LEFT JOIN Disciplina as disc ON aula.CodigoDisciplina == disc.CodigoDisciplina GROUP BY disc.CodigoDisciplina ");
            List<MFrequencia> result = cmd.ExecuteQuery<MFrequencia>();

            foreach (var item in result)
            {
                // printf in SQLite always writes a dot as the decimal separator, so the text is
                // parsed with en-US rules; parsing with a comma-decimal device culture would
                // misread it.
                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                decimal qtd = decimal.Parse(item.FrequenciaDisciplina, culture.NumberFormat);
                // For example '7.50' parses to 7.50m, and FunctionUtils maps that number to the
                // display colour.
                item.CorFrequencia = FunctionUtils.RetornaCorFrequencia(qtd);
            }

            return result;
        }

        public IEnumerable<AulaFrequencia> GetFaltasByDisciplina(string CodigoDisciplina)
        {
            // Only rows with a nonzero Frequencia are returned, one discipline at a time; the code
            // is bound as a parameter.
            SQLiteCommand cmd = sqlConnection.CreateCommand("SELECT * FROM AulaFrequencia WHERE CodigoDisciplina = ? AND Frequencia != 0 ", CodigoDisciplina);
            return cmd.ExecuteQuery<AulaFrequencia>();
        }

        /// <summary>
        /// Posts the serialized request to Frequencia/Frequencias and returns the deserialized
        /// reply. A network error, a non-success status or a null body all end in the catch, so
        /// callers must check Mensagem rather than expect an exception.
        /// </summary>
        public FrequenciaResponse RetornarFrequencias(DisciplinaRequest disciplinaRequest)
        {
            var resultado = new FrequenciaResponse();
            try
            {
                string url = URLUtils.UrlServicoPortalAluno;
                string metodo = "Frequencia/Frequencias";
                string username = "ws";
                string password = "YOUR_PASSWORD";

                // Each call gets a fresh handler with the fixed service account credentials;
                // Automatic lets the handler pick a client certificate when the platform offers
                // one.
                HttpClientHandler clientHandler = new HttpClientHandler();
                clientHandler.Credentials = new NetworkCredential(username, password);
                clientHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                // The base URL and method path are joined as plain strings, so the base URL must
                // end with a slash. For example, "…/api" + "Frequencia/Frequencias" would give
                // "…/apiFrequencia/Frequencias".
                var uri = new Uri(url + metodo);
                var inputJson = JsonConvert.SerializeObject(disciplinaRequest);

                // The next line waits on PostAsync through Result, blocking the caller. A failed
                // request therefore reaches the catch wrapped in an AggregateException.
                using var content = new StringContent(inputJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage response = client.PostAsync(uri, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var stringRetorno = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<FrequenciaResponse>(stringRetorno.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                // A body of "null" or an empty body deserializes to null; this turns that into an
                // error message instead of a null return.
                if (resultado == null)
                    throw new Exception("Dados Inválidos.");


                return resultado;
            }
            catch (Exception erro)
            {
                // A non-success status is thrown above, so its text comes back in Mensagem.
                if (resultado == null)
                    resultado = new FrequenciaResponse();
                // ToString carries the exception type, the message and the stack trace, not just
                // the message.
                resultado.Mensagem = erro.ToString();
                return resultado;
            }
        }

        /// <summary>
        /// Same flow as RetornarFrequencias, but it posts a NotaRequest to Frequencia/Frequencia
        /// and reports errors through Message, which is how FaltaResponse names its field.
        /// </summary>
        public FaltaResponse RetornarFrequencia(NotaRequest notaRequest)
        {
            var resultado = new FaltaResponse();
            try
            {
                string url = URLUtils.UrlServicoPortalAluno;
                string metodo = "Frequencia/Frequencia";
                string username = "ws";
                string password = "YOUR_PASSWORD";

                HttpClientHandler clientHandler = new HttpClientHandler();
                clientHandler.Credentials = new NetworkCredential(username, password);
                clientHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                var uri = new Uri(url + metodo);
                var inputJson = JsonConvert.SerializeObject(notaRequest);

                using var content = new StringContent(inputJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage response = client.PostAsync(uri, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var stringRetorno = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<FaltaResponse>(stringRetorno.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                if (resultado == null)
                    throw new Exception("Dados Inválidos.");

                return resultado;
            }
            catch (Exception erro)
            {
                if (resultado == null)
                    resultado = new FaltaResponse();
                resultado.Message = erro.ToString();
                return resultado;
            }
        }
        #endregion
    }
}
