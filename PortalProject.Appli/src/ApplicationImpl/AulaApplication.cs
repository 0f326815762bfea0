/*
 * Handles lessons both locally and remotely. A save-or-update routine builds on the inherited
 * generic repository for Aula. SQLite reads split a subject's lessons by whether they were
 * accessed and fetch one lesson's details. Three POSTs to the portal service return the lesson
 * plan, record a lesson access and return one lesson's content. The local reads share a connection
 * opened in the constructor through DependencyService. Each remote call builds its own HttpClient
 * and reports failures in Mensagem instead of throwing.
 */
using Newtonsoft.Json;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Data.BancoDeDados;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using SQLite;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using PortalProject.Data;

namespace PortalProject.Appli.ApplicationImpl
{
    public class AulaApplication : GenericRepository<Aula>, IAulaApplication
    {

        
        /// <summary>
        /// Connection shared by the local reads; set once in the constructor.
        /// </summary>
        private SQLiteConnection sqlConnection;

        public AulaApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        public string SalvarAtualizar(Aula aula)
        {
            // Returned unchanged only if Update or Add gives it back; otherwise it is overwritten.
            string resultado = "";
            try
            {

                var aulaBanco = Find(c => c.CodigoAula == aula.CodigoAula);

                // Same rule as the activity version: update when a stored row with this CodigoAula
                // has a key above zero, otherwise Add. There is no inner catch here, so a failed
                // Add reports the inner exception's message when there is one.
                if (aulaBanco != null && aulaBanco.FirstOrDefault() != null && aulaBanco.FirstOrDefault().CodigoAula > 0)
                {
                    // editar
                    resultado = Update(aula);
                }
                else
                {
                    // gravar os dados
                    resultado = Add(aula);
                }

            }
            catch (System.Exception ex)
            {
                // Takes the inner exception's message when present, otherwise the exception's own.
                resultado = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            }
            return resultado;
        }
        public IEnumerable<Aula> RetornaAulasVistas(string CodigoDisciplina)
        {
            // The subject code is bound to the placeholder. Only rows with IndicadorAcesso 'S'
            // match, so a lesson with any other value, null included, shows up neither here nor in
            // the 'N' query below.
            SQLiteCommand comando = sqlConnection.CreateCommand("SELECT * FROM Aula WHERE CodigoDisciplina = ?  AND IndicadorAcesso = 'S'  ", CodigoDisciplina);
            var aulas = comando.ExecuteQuery<Aula>();
            return aulas;
        }
        public IEnumerable<Aula> RetornaAulasNãoVistas(string CodigoDisciplina)
        {
            // Counterpart of the query above, matching IndicadorAcesso 'N'.
            SQLiteCommand comando = sqlConnection.CreateCommand("SELECT * FROM Aula WHERE CodigoDisciplina = ?  AND IndicadorAcesso = 'N' ", CodigoDisciplina);
            var aulas = comando.ExecuteQuery<Aula>();
            return aulas;
        }
        public IEnumerable<Aula> RetornaDetalheAula(int CodigoAula)
        {
            // Returns the whole sequence, which is empty when no lesson has this code, instead of
            // picking a single row.
            SQLiteCommand comando = sqlConnection.CreateCommand("SELECT * FROM Aula WHERE CodigoAula = " + CodigoAula + " ");
            var aulas = comando.ExecuteQuery<Aula>();
            return aulas;
        }
        /// <summary>
        /// Posts to PlanoDeAula/PlanoDeAula. A failed status or an exception puts its text
        /// in Mensagem.
        /// </summary>
        public AulasResponse RetornaPlanoDeAula (AulaRequest aulaRequest)
        {
            // Created before the try so the catch always has an object to fill.
            AulasResponse aulaResponse = new AulasResponse();
            try
            {

                var url = URLUtils.UrlServicoPortalAluno;
                var operation = "PlanoDeAula/PlanoDeAula";
                string username = "ws";
                string pass = "PASSWORD_PLACEHOLDER";


                HttpClientHandler handler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(username, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };

                using HttpClient httpClient = new HttpClient(handler);
                // Replies larger than 99,999,999 bytes fail to buffer and end up in the catch.
                httpClient.MaxResponseContentBufferSize = 99999999;
                var endpoint = new Uri(url + operation);
                var json = JsonConvert.SerializeObject(aulaRequest);
                // serilizar o objeto para JSON
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                // converter
                using var result = httpClient.PostAsync(endpoint, content).Result;
                if (result.IsSuccessStatusCode)
                {
                    Task<string> jsonString = result.Content.ReadAsStringAsync();
                    // A body of JSON null leaves the variable null, which the next check turns
                    // into an error.
                    aulaResponse = JsonConvert.DeserializeObject<AulasResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + result.StatusCode);
                // Converts a null reply into an exception so Mensagem carries the failure.
                if (aulaResponse == null) throw new Exception("Dados Inválidos.");
                return aulaResponse;
            }
            catch (Exception ex)
            {
                // Null only after a JSON null body; it is rebuilt so Mensagem can be set.
                if (aulaResponse == null) aulaResponse = new AulasResponse();
                aulaResponse.Mensagem = ex.ToString();
            }
            return aulaResponse;
        }

        /// <summary>
        /// metodo incrementar controle de acesso aula
        /// </summary>
        public MessageResponse AulaAcesso(ControleAcessoAulaRequest acessoRequest)
        {
            // Unlike the other calls, the success path does not return inside the try. Both the
            // success and the failure path reach the single return at the end.
            MessageResponse msgResponse = new MessageResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var operation = "PlanoDeAula/AulaAcesso";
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
                var json = JsonConvert.SerializeObject(acessoRequest);
                // serilizar o objeto para JSON
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                // converter
                using var result = httpClient.PostAsync(endpoint, content).Result;
                if (result.IsSuccessStatusCode)
                {
                    Task<string> jsonString = result.Content.ReadAsStringAsync();
                    msgResponse = JsonConvert.DeserializeObject<MessageResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + result.StatusCode);
                // A null reply is converted into an exception; on success control simply leaves
                // the try and reaches the return below.
                if (msgResponse == null) throw new Exception("Dados Inválidos.");

            }
            catch (Exception ex)
            {
                // Null only when the reply deserialized to null; it is rebuilt to carry the error
                // text.
                if (msgResponse == null) msgResponse = new MessageResponse();
                msgResponse.Mensagem = ex.ToString();
            }
            // Gives back the service's reply on success, or an object whose Mensagem holds the
            // exception text.
            return msgResponse;
        }


        /// <summary>
        /// metodo assistir aula
        /// </summary>
        public AulaResponse RetornaAula(AulaDetalheRequest aulaDetalheRequest)
        {
            // Created before the try so the catch has an object to write into.
            AulaResponse aulaResponse = new AulaResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var operation = "PlanoDeAula/Aula";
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
                var json = JsonConvert.SerializeObject(aulaDetalheRequest);
                // serilizar o objeto para JSON
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                // converter
                using var result = httpClient.PostAsync(endpoint, content).Result;
                if (result.IsSuccessStatusCode)
                {
                    Task<string> jsonString = result.Content.ReadAsStringAsync();

                    // With NullValueHandling.Ignore, JSON nulls leave the response's existing
                    // property values in place instead of overwriting them. With
                    // MissingMemberHandling.Ignore, JSON properties with no matching member are
                    // skipped rather than raising an error.
                    JsonSerializerSettings config = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore };
                    aulaResponse = JsonConvert.DeserializeObject<AulaResponse>(jsonString.Result,config);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + result.StatusCode);
                // A body of JSON null still yields null even with these settings, so it is turned
                // into an exception here.
                if (aulaResponse == null) throw new Exception("Dados Inválidos.");
                return aulaResponse;
            }
            catch (Exception ex)
            {
                // Null only after a JSON null body; it is rebuilt so Mensagem can hold the
                // exception text.
                if (aulaResponse == null) aulaResponse = new AulaResponse();
                aulaResponse.Mensagem = ex.ToString();
            }
            return aulaResponse;
        }

    }
}
