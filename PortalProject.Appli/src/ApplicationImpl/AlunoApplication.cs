/*
 * Wraps the Aluno table and one remote call. It fetches the students of a class by posting a JSON
 * request to the portal service with network credentials, and it checks whether a registration
 * number has a stored row. It inherits the generic repository for Aluno and, when constructed,
 * opens its own SQLite connection through the Xamarin DependencyService, which the local lookup
 * uses.
 */
using Newtonsoft.Json;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Data.BancoDeDados;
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
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;

namespace PortalProject.Appli.ApplicationImpl
{
    public class AlunoApplication : GenericRepository<Aluno>, IAlunoApplication
    {

        /// <summary>
        /// Connection used by every local query of this instance; it is set once in the constructor
        /// and never replaced.
        /// </summary>
        private SQLiteConnection sqlConnection;

        public AlunoApplication()
        {
            // Needs an IBancoDeDados implementation registered with DependencyService before this
            // class is built.
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        /// <summary>
        /// Posts the request as JSON to PortalAluno/Alunos and returns the reply's Alunos list. A
        /// non-success status or an exception gives the empty response's default Alunos value
        /// instead of an exception.
        /// </summary>
        public IEnumerable<MAluno> RetornaAlunosTurma(AlunoRequest alunoRequest)
        {
            // Created before the try so the catch always has an object to write the error text
            // into.
            AlunoResponse alunoResponse = new AlunoResponse();

            try
            {

                var url = URLUtils.UrlServicoPortalAluno;
                var operation = "PortalAluno/Alunos";
                string username = "ws";
                string pass = "PASSWORD_PLACEHOLDER";


                HttpClientHandler handler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(username, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };

                using HttpClient httpClient = new HttpClient(handler);
                // Caps the buffered reply at 99,999,999 bytes; a larger body makes the read fail,
                // and that failure lands in the catch below.
                httpClient.MaxResponseContentBufferSize = 99999999;
                // Base URL and operation are joined by plain string concatenation, so the base
                // must end with a slash for the path to sit under it.
                var endpoint = new Uri(url + operation);
                var json = JsonConvert.SerializeObject(alunoRequest);
                // serilizar o objeto para JSON
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                // converter
                using var result = httpClient.PostAsync(endpoint, content).Result;
                if (result.IsSuccessStatusCode)
                {
                    Task<string> jsonString = result.Content.ReadAsStringAsync();
                    alunoResponse = JsonConvert.DeserializeObject<AlunoResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + result.StatusCode);
                // A body of JSON null deserializes to null; it is turned into an exception here so
                // the catch handles it like any other failure.
                if (alunoResponse == null) throw new Exception("Dados Inválidos.");
                return alunoResponse.Alunos;
            }
            catch (Exception ex)
            {
                // Null only when the reply deserialized to null; a fresh response supplies the
                // default Alunos value that is returned.
                if (alunoResponse == null) alunoResponse = new AlunoResponse();
                // Only Alunos leaves the method, so the full exception text stored here stays on
                // the local object.
                alunoResponse.Mensagem = ex.ToString();
            }
            return alunoResponse.Alunos;
        }

        public bool VerificaContato(string numRegistroRM)
        {
            // The registration number is bound to the ? placeholder rather than written into the
            // SQL text.
            SQLiteCommand comando = sqlConnection.CreateCommand("SELECT * FROM Aluno WHERE NumRegistroRM = ?", numRegistroRM);
            var alunoBanco = comando.ExecuteQuery<Aluno>();
            // One or more matching rows gives true; zero rows gives false.
            if (alunoBanco.Count().Equals(0))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
