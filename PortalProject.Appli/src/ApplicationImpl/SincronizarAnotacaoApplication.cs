/*
 * Keeps local notes in step with the portal web service and sends note changes to it.
 * SincronizarDadosAnotacao calls BuscarAnotacao to fetch every note, then clears and refills the
 * local table through the application object taken from the factory. AtualizarAnotacao,
 * DeletarAnotacao and InserirAnotacao only post to the server and do not touch the local table.
 * Every web call posts the request as JSON, blocks on the reply, and reports errors in Mensagem
 * instead of throwing.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Data.Business;
using PortalProject.Data.BancoDeDados;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using SQLite;
using Xamarin.Forms;

namespace PortalProject.Appli.ApplicationImpl
{
    public class SincronizarAnotacaoApplication : ISincronizarAnotacaoApplication
    {
        private SQLiteConnection sqlConnection;
        /// <summary>
        /// Resolved from the factory as the instance is built, before the constructor body runs.
        /// The sync writes local notes only through this object.
        /// </summary>
        private IAnotacaoApplication anotacaoApplication = FactoryApplication.GetInstance().getAnotacaoApplication();

        public SincronizarAnotacaoApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }

        /// <summary>
        /// Replaces every local note with the server's copy. The local table is cleared only once
        /// the fetch has succeeded; an error while writing leaves it partly filled.
        /// </summary>
        public string SincronizarDadosAnotacao(AnotacaoRequest AnotacaoRequest)
        {
            // The method returns one of three results: Sucesso, Não houve nenhum retorno when the
            // fetch reported an error, or the exception text. Callers can tell these apart only by
            // comparing strings.
            string retorno = "";
            try
            {
                var valores = BuscarAnotacao(AnotacaoRequest);
                // BuscarAnotacao never returns null; a failed fetch carries its error in Mensagem.
                if (valores != null && String.IsNullOrEmpty(valores.Mensagem))
                {
                    // Runs before the loop. If Anotacoes is null, the foreach throws after the
                    // delete, leaving the local table empty and returning the exception text.
                    anotacaoApplication.DeletaAll();
                    foreach (var anotacao in valores.Anotacoes)
                    {
                        retorno += anotacaoApplication.Add(anotacao);
                    }
                    return "Sucesso";
                }
                else
                {
                    return "Não houve nenhum retorno";
                }
            }
            catch (Exception e)
            {
                // ToString includes the exception type and stack trace, not just the message.
                return e.ToString();
            }
        }

        /// <summary>
        /// Posts the request to PortalAluno/AllAnotacao and returns the parsed AnotacaoResponse. On
        /// failure it returns an AnotacaoResponse with Mensagem set, which is how
        /// SincronizarDadosAnotacao knows not to clear local data.
        /// </summary>
        public AnotacaoResponse BuscarAnotacao(AnotacaoRequest AnotacaoRequest)
        {
            var response = new AnotacaoResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var uri = "PortalAluno/AllAnotacao";
                var user = "ws";
                var pass = "<service-password>";

                var httpClientHandler = new HttpClientHandler()
                {
                    Credentials = new NetworkCredential(user, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };
                using var httpClient = new HttpClient(httpClientHandler);
                // Reply bodies beyond this byte count cannot be buffered and end in the catch.
                httpClient.MaxResponseContentBufferSize = 99999999;
                // Built by concatenation, so the base address must end with a slash.
                var solicitarServico = new Uri(url + uri);
                var postJson = JsonConvert.SerializeObject(AnotacaoRequest);
                using var content = new StringContent(postJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage responseMessage = httpClient.PostAsync(solicitarServico, content).Result;


                // A non-success status returns its text in Mensagem through the catch.
                if (responseMessage.IsSuccessStatusCode)
                {
                    Task<string> responseString = responseMessage.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<AnotacaoResponse>(responseString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + responseMessage.StatusCode);

                // A reply that parses to null becomes an error here, so the sync sees a filled
                // Mensagem rather than a null list.
                if (response == null) throw new System.Exception("Dados Inválidos.");
                return response;
            }
            catch (Exception ex)
            {
                // Null only when the reply parsed to null; otherwise the initial empty object
                // receives the message.
                if (response == null) response = new AnotacaoResponse();
                response.Mensagem = ex.ToString();
            }
            return response;
        }

        /// <summary>
        /// Sends the request to PortalAluno/UpdateAnotacao and returns the server's
        /// MessageResponse. On any failure, the returned MessageResponse carries the exception text
        /// in Mensagem.
        /// </summary>
        public MessageResponse AtualizarAnotacao(AnotacaoRequest AnotacaoRequest)
        {
            var response = new MessageResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var uri = "PortalAluno/UpdateAnotacao";
                var user = "ws";
                var pass = "<service-password>";

                var httpClientHandler = new HttpClientHandler()
                {
                    Credentials = new NetworkCredential(user, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };
                // A new client and handler are made for each call, and both are disposed when the
                // method returns through the using declaration.
                using var httpClient = new HttpClient(httpClientHandler);
                httpClient.MaxResponseContentBufferSize = 99999999;
                var solicitarServico = new Uri(url + uri);
                var postJson = JsonConvert.SerializeObject(AnotacaoRequest);
                using var content = new StringContent(postJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage responseMessage = httpClient.PostAsync(solicitarServico, content).Result;


                if (responseMessage.IsSuccessStatusCode)
                {
                    Task<string> responseString = responseMessage.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<MessageResponse>(responseString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + responseMessage.StatusCode);

                // As in the other calls, a reply that parses to null is turned into an error.
                if (response == null) throw new System.Exception("Dados Inválidos.");
                return response;
            }
            catch (Exception ex)
            {
                if (response == null) response = new MessageResponse();
                response.Mensagem = ex.ToString();
            }
            return response;
        }

        /// <summary>
        /// Same flow as AtualizarAnotacao, but against PortalAluno/DeleteAnotacao, posting the
        /// whole AnotacaoRequest.
        /// </summary>
        public MessageResponse DeletarAnotacao(AnotacaoRequest AnotacaoRequest)
        {
            var response = new MessageResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var uri = "PortalAluno/DeleteAnotacao";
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
                var postJson = JsonConvert.SerializeObject(AnotacaoRequest);
                using var content = new StringContent(postJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage responseMessage = httpClient.PostAsync(solicitarServico, content).Result;
                if (responseMessage.IsSuccessStatusCode)
                {
                    Task<string> responseString = responseMessage.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<MessageResponse>(responseString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + responseMessage.StatusCode);

                if (response == null) throw new System.Exception("Dados Inválidos.");
                return response;
            }
            catch (Exception ex)
            {
                if (response == null) response = new MessageResponse();
                response.Mensagem = ex.ToString();
            }
            return response;
        }

        /// <summary>
        /// Same flow against PortalAluno/AddAnotacao. This method does not add the note to the
        /// local table.
        /// </summary>
        public MessageResponse InserirAnotacao(AnotacaoRequest AnotacaoRequest)
        {
            var response = new MessageResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var uri = "PortalAluno/AddAnotacao";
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
                var postJson = JsonConvert.SerializeObject(AnotacaoRequest);
                using var content = new StringContent(postJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage responseMessage = httpClient.PostAsync(solicitarServico, content).Result;


                // On a non-success status the status text is returned in Mensagem through the
                // catch.
                if (responseMessage.IsSuccessStatusCode)
                {
                    Task<string> responseString = responseMessage.Content.ReadAsStringAsync();
                    // Parsed as MessageResponse, the same shape the update and delete calls
                    // return.
                    response = JsonConvert.DeserializeObject<MessageResponse>(responseString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + responseMessage.StatusCode);

                if (response == null) throw new System.Exception("Dados Inválidos.");
                return response;
            }
            catch (Exception ex)
            {
                if (response == null) response = new MessageResponse();
                response.Mensagem = ex.ToString();
            }
            return response;
        }

    }
}
