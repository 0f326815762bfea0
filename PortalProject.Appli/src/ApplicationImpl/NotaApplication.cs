/*
 * Keeps grade records in the local SQLite database and fetches grade data from the portal web
 * service. Local writes go through the inherited Find, Add and Update, while the two read queries
 * run raw SQL on a connection obtained from the platform database service when the instance is
 * built. RetornaNotas sums each discipline's points and tags every row with a colour from
 * RetornaCorValorAluno. RetornarNotas and DetalharNota post a JSON request, block until the reply
 * arrives, and return either the parsed reply or a response object carrying the error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using Newtonsoft.Json;
using PortalProject.Data.BancoDeDados;
using Xamarin.Forms;
using SQLite;


namespace PortalProject.Appli.ApplicationImpl
{
    public class NotaApplication : GenericRepository<Nota>, INotaApplication
    {
        /// <summary>
        /// Set once in the constructor; used here by RetornaNotas and GetByDisciplina.
        /// </summary>
        private SQLiteConnection sqlConnection;
        public NotaApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        /// <summary>
        /// Upserts by CodigoNota. A found row whose CodigoNota is above zero is updated; anything
        /// else is added, so a match with CodigoNota 0 or less leads to an insert. The result is
        /// whatever string Update or Add returns. On failure it is the exception text, taken from
        /// the inner exception's message when there is one.
        /// </summary>
        public string SalvarAtualizar(Nota nota)
        {
            string retorno = "";
            try
            {
                var notastmp = Find(x => x.CodigoNota == nota.CodigoNota);
                if (notastmp != null && notastmp.FirstOrDefault() != null && notastmp.FirstOrDefault().CodigoNota > 0)
                    retorno = Update(nota);
                else
                    retorno = Add(nota);
            }
            catch (Exception e)
            {
                retorno = e.InnerException == null ? e.Message : e.InnerException.Message;
            }
            return retorno;
        }

        public IEnumerable<MNota> RetornaNotas()
        {
            // Groups by discipline and sums the numeric D columns, so each row holds one
            // discipline's total distributed and total earned points. The inner join leaves out
            // disciplines with no grades. The column aliases must match MNota property names for
            // the mapping to fill them.
            var query = sqlConnection.CreateCommand("SELECT d.CodigoDisciplina, d.NomeDisciplina, SUM(n.ValorAvaliacaoD) as TotalDistribuido, SUM(n.ValorAlunoD) as TotalObtido " +
                                                    "FROM Nota as n " +
                                                    "INNER JOIN Disciplina as d ON n.CodigoDisciplina == d.CodigoDisciplina " +
                                                    "GROUP BY d.CodigoDisciplina " );
            var response = query.ExecuteQuery<MNota>();
            // The colour is set on the objects of the list being returned, so the caller receives
            // rows that are already coloured.
            foreach (var aux in response)
            {
                aux.CorValorAluno = RetornaCorValorAluno(aux);
            }
            return response;
        }

        /// <summary>
        /// Maps the earned share to a colour name or hex string. Example: 18 of 30 points is 60%,
        /// which gives "Black". A share below 0 or above 100, or no points distributed, matches no
        /// band and returns an empty string.
        /// </summary>
        private string RetornaCorValorAluno(MNota nota)
        {
            var cor = "";
            // Guards the division below: with nothing distributed there is no percentage, and the
            // colour stays empty.
            if (nota.TotalDistribuido == 0) return cor;
            // Multiplies before dividing. For example, 17 of 20 gives 1700 / 20 = 85, which picks
            // the hex colour. The bands below do not overlap, so at most one assignment runs.
            var porcObtida = (nota.TotalObtido * 100) / nota.TotalDistribuido;
            if (porcObtida >= 0 && porcObtida < 40)
                cor = "Red";
            if (porcObtida >= 40 && porcObtida < 60)
                cor = "Green";
            if (porcObtida >= 60 && porcObtida < 80)
                cor = "Black";
            if (porcObtida >= 80 && porcObtida < 90)
                cor = "#00acbf";
            if (porcObtida >= 90 && porcObtida <= 100)
                cor = "Blue";

            return cor;
        }

        public IEnumerable<Nota> GetByDisciplina(string CodigoDisciplina)
        {
            // The code is bound to the ? placeholder rather than written into the SQL text.
            var command = sqlConnection.CreateCommand("Select * from Nota WHERE CodigoDisciplina = ?  ", CodigoDisciplina);

            var response = command.ExecuteQuery<Nota>();
            // Fills the string fields from their numeric D counterparts with ToString, so each
            // returned grade carries both forms.
            foreach (var aux in response)
            {
                aux.ValorAluno = aux.ValorAlunoD.ToString();
                aux.ValorAvaliacao = aux.ValorAvaliacaoD.ToString();
            }
            return response;
        }

        /// <summary>
        /// Posts the request as JSON to the Nota/Notas route and returns the parsed
        /// NotaTotalResponse. Any failure ends in a NotaTotalResponse whose Message holds the
        /// exception's full text, stack trace included. Failures include a non-success status, a
        /// reply that parses to null, or a network error.
        /// </summary>
        public NotaTotalResponse RetornarNotas(DisciplinaRequest disciplinaRequest)
        {
            var response = new NotaTotalResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var uri = "Nota/Notas";
                var user = "ws";
                var pass = "<service-password>";

                var httpClientHandler = new HttpClientHandler()
                {
                    Credentials = new NetworkCredential(user, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };
                using var httpClient = new HttpClient(httpClientHandler);
                // A reply body larger than this many bytes cannot be buffered, so the request
                // fails into the catch.
                httpClient.MaxResponseContentBufferSize = 99999999;
                // Built by plain concatenation, so the base address must end with a slash for the
                // route to become a path segment.
                var solicitarServico = new Uri(url + uri);
                var postJson = JsonConvert.SerializeObject(disciplinaRequest);
                using var content = new StringContent(postJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage responseMessage = httpClient.PostAsync(solicitarServico, content).Result;


                // On a non-success status the status text is returned in Mensagem through the
                // catch.
                if (responseMessage.IsSuccessStatusCode)
                {
                    Task<string> responseString = responseMessage.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<NotaTotalResponse>(responseString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + responseMessage.StatusCode);

                // A body holding the JSON literal null deserializes to null and is turned into an
                // error here.
                if (response == null) throw new System.Exception("Dados Inválidos.");
                return response;
            }
            catch (Exception ex)
            {
                // response is null here only when the reply parsed to null; otherwise it is still
                // the empty object created at the start.
                if (response == null) response = new NotaTotalResponse();
                response.Message = ex.ToString();
            }
            return response;
        }

        /// <summary>
        /// Same request flow as RetornarNotas, but it posts a NotaRequest to Nota/Nota and writes
        /// errors to Mensagem instead of Message.
        /// </summary>
        public NotaResponse DetalharNota(NotaRequest notaRequest)
        {
            var response = new NotaResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var uri = "Nota/Nota";
                var user = "ws";
                var pass = "<service-password>";

                var httpClientHandler = new HttpClientHandler()
                {
                    Credentials = new NetworkCredential(user, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };
                using var httpClient = new HttpClient(httpClientHandler);
                httpClient.MaxResponseContentBufferSize = 99999999;
                var solicitarServico = new Uri(url + uri);
                var postJson = JsonConvert.SerializeObject(notaRequest);
                using var content = new StringContent(postJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage responseMessage = httpClient.PostAsync(solicitarServico, content).Result;


                if (responseMessage.IsSuccessStatusCode)
                {
                    Task<string> responseString = responseMessage.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<NotaResponse>(responseString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + responseMessage.StatusCode);

                if (response == null) throw new System.Exception("Dados Inválidos.");
                return response;
            }
            catch (Exception ex)
            {
                if (response == null) response = new NotaResponse();
                response.Mensagem = ex.ToString();
            }
            return response;
        }
    }
}
