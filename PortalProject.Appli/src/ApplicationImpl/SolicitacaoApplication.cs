/*
 * Calls the UniSolicitacao web service endpoints whose paths are named in each method and returns
 * each reply as its matching response type. Every method builds its own HttpClient with network
 * credentials, joins URLUtils.UrlServicoUniSolicitacao with a fixed path, waits synchronously for
 * the reply and deserializes the JSON body. BuscarSetores and BuscarTiposResultadoAv send a GET
 * with no body, and the other six POST their request object as UTF-8 JSON. No method throws or
 * returns null. Any failure is caught and its exception text stored in the returned object's
 * Mensagem, so callers test Mensagem for emptiness.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using System;
using System.Net;
using System.Net.Http;
using System.Text;

namespace PortalProject.Appli.ApplicationImpl
{
    /// <summary>
    /// Holds no state, so each call stands alone and the methods can be called in any order.
    /// </summary>
    public class SolicitacaoApplication : ISolicitacaoApplication
    {
        /// <summary>
        /// Posts atendimentoRequest to UniSolicitacao/Atendimentos and returns the parsed
        /// AtendimentoResponse. A reply that the service itself marks with a Mensagem is passed
        /// back unchanged, so a non-empty Mensagem may come from the service or from the catch
        /// below.
        /// </summary>
        public AtendimentoResponse BuscarAtendimentos(AtendimentoRequest atendimentoRequest)
        {
            AtendimentoResponse atendimentoResponse = new AtendimentoResponse();
            try
            {
                // Base and path are joined by concatenation, so the base must end with a slash.
                string api = URLUtils.UrlServicoUniSolicitacao;
                string method = "UniSolicitacao/Atendimentos";
                String userName = "ws";
                String password = "<password>";

                // A new handler and client are built for every call. Disposing the client when the
                // try block ends also disposes this handler, so no connection is reused between
                // calls.
                HttpClientHandler authenticationHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Manual
                };

                using HttpClient client = new HttpClient(authenticationHandler);
                // Caps the buffered reply at 99,999,999 bytes, and a larger body fails into
                // Mensagem.
                client.MaxResponseContentBufferSize = 99999999;

                Uri uri = new Uri(api + method);

                // Serialized with Newtonsoft's default settings, so null properties are written as
                // JSON null and names follow the C# properties unless attributes on the request
                // type rename them.
                string param = Newtonsoft.Json.JsonConvert.SerializeObject(atendimentoRequest);

                using var content = new StringContent(param, Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(uri, content).Result;

                // With a non-success status the response made at the top is returned with the
                // status in Mensagem.
                if (response.IsSuccessStatusCode)
                {
                    // Result blocks the calling thread until the whole body has been read as text.
                    var json = response.Content.ReadAsStringAsync();

                    atendimentoResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<AtendimentoResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                // Example: a 200 reply whose body is the JSON literal null leaves
                // atendimentoResponse null, and this throws "Dados Inválidos.". The catch then
                // returns a new AtendimentoResponse carrying that text.
                if (atendimentoResponse == null)
                    throw new Exception("Dados Inválidos.");

                return atendimentoResponse;
            }
            catch (Exception e)
            {
                // The null test covers the case above. Otherwise the object created at the top of
                // the method receives the message.
                if (atendimentoResponse == null) atendimentoResponse = new AtendimentoResponse();
                atendimentoResponse.Mensagem = e.ToString();
                return atendimentoResponse;
            }
        }

        /// <summary>
        /// Fetches the sector list with a GET to UniSolicitacao/Setores. It takes no input, so no
        /// content object is built.
        /// </summary>
        public SetorResponse BuscarSetores()
        {
            SetorResponse setorResponse = new SetorResponse();
            try
            {
                string api = URLUtils.UrlServicoUniSolicitacao;
                string method = "UniSolicitacao/Setores";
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

                using HttpResponseMessage response = client.GetAsync(uri).Result;

                // A 404, for example, is reported as text containing "Status Code: NotFound",
                // because the HttpStatusCode enum prints its name.
                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync();

                    setorResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SetorResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                if (setorResponse == null)
                    throw new Exception("Dados Inválidos.");

                return setorResponse;
            }
            catch (Exception e)
            {
                // Mensagem receives the exception's type name, message and stack trace together.
                if (setorResponse == null) setorResponse = new SetorResponse();
                setorResponse.Mensagem = e.ToString();
                return setorResponse;
            }
        }

        /// <summary>
        /// Posts solicitacaoRequest to UniSolicitacao/Solicitacoes and returns the requests in
        /// SolicitacaoResponse, following the same flow as BuscarAtendimentos.
        /// </summary>
        public SolicitacaoResponse BuscarSolicitacoes(SolicitacaoRequest solicitacaoRequest)
        {
            SolicitacaoResponse solicitacaoResponse = new SolicitacaoResponse();
            try
            {
                string api = URLUtils.UrlServicoUniSolicitacao;
                string method = "UniSolicitacao/Solicitacoes";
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

                string param = Newtonsoft.Json.JsonConvert.SerializeObject(solicitacaoRequest);

                using var content = new StringContent(param, Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(uri, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync();

                    // With Newtonsoft's defaults, JSON of another shape still deserializes, and
                    // unmatched fields are left at their defaults. Only malformed JSON throws
                    // here.
                    solicitacaoResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<SolicitacaoResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                if (solicitacaoResponse == null)
                    throw new Exception("Dados Inválidos.");

                return solicitacaoResponse;
            }
            catch (Exception e)
            {
                if (solicitacaoResponse == null) solicitacaoResponse = new SolicitacaoResponse();
                solicitacaoResponse.Mensagem = e.ToString();
                return solicitacaoResponse;
            }
        }

        /// <summary>
        /// Sends a GET with no input to UniSolicitacao/TiposResultadoAvaliacao, as BuscarSetores
        /// does.
        /// </summary>
        public TipoResultadoAvResponse BuscarTiposResultadoAv()
        {
            TipoResultadoAvResponse tipoResultadoAvResponse = new TipoResultadoAvResponse();
            try
            {
                string api = URLUtils.UrlServicoUniSolicitacao;
                string method = "UniSolicitacao/TiposResultadoAvaliacao";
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

                using HttpResponseMessage response = client.GetAsync(uri).Result;

                // Only a success status leads to the body being read. On an error status, whatever
                // the service wrote in the body is discarded.
                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync();

                    tipoResultadoAvResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<TipoResultadoAvResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                if (tipoResultadoAvResponse == null)
                    throw new Exception("Dados Inválidos.");

                return tipoResultadoAvResponse;
            }
            catch (Exception e)
            {
                if (tipoResultadoAvResponse == null) tipoResultadoAvResponse = new TipoResultadoAvResponse();
                tipoResultadoAvResponse.Mensagem = e.ToString();
                return tipoResultadoAvResponse;
            }
        }

        /// <summary>
        /// Posts tipoSolicitacaoRequest to UniSolicitacao/TiposSolicitacao and returns the types in
        /// TipoSolicitacaoResponse.
        /// </summary>
        public TipoSolicitacaoResponse BuscarTiposSolicitacao(TipoSolicitacaoRequest tipoSolicitacaoRequest)
        {
            TipoSolicitacaoResponse tipoSolicitacaoResponse = new TipoSolicitacaoResponse();
            try
            {
                string api = URLUtils.UrlServicoUniSolicitacao;
                string method = "UniSolicitacao/TiposSolicitacao";
                String userName = "ws";
                String password = "<password>";

                HttpClientHandler authenticationHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Manual
                };

                using HttpClient client = new HttpClient(authenticationHandler);
                // Each method sets the same buffer cap on its own client, because nothing here
                // shares a client between calls.
                client.MaxResponseContentBufferSize = 99999999;

                Uri uri = new Uri(api + method);

                string param = Newtonsoft.Json.JsonConvert.SerializeObject(tipoSolicitacaoRequest);

                using var content = new StringContent(param, Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(uri, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync();

                    tipoSolicitacaoResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<TipoSolicitacaoResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                if (tipoSolicitacaoResponse == null)
                    throw new Exception("Dados Inválidos.");

                return tipoSolicitacaoResponse;
            }
            catch (Exception e)
            {
                if (tipoSolicitacaoResponse == null) tipoSolicitacaoResponse = new TipoSolicitacaoResponse();
                tipoSolicitacaoResponse.Mensagem = e.ToString();
                return tipoSolicitacaoResponse;
            }
        }

        /// <summary>
        /// Posts solicitacaoFinalizarRequest to UniSolicitacao/FinalizaSolicitacao. The service's
        /// answer and any local failure both come back in a MensagemResponse, under the same
        /// never-null rule.
        /// </summary>
        public MensagemResponse FinalizarSolicitacao(SolicitacaoFinalizarRequest solicitacaoFinalizarRequest)
        {
            MensagemResponse mensagemResponse = new MensagemResponse();
            try
            {
                string api = URLUtils.UrlServicoUniSolicitacao;
                string method = "UniSolicitacao/FinalizaSolicitacao";
                String userName = "ws";
                String password = "<password>";

                HttpClientHandler authenticationHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Manual
                };

                using HttpClient client = new HttpClient(authenticationHandler);
                client.MaxResponseContentBufferSize = 99999999;

                // If the joined text is not an absolute URI, the Uri constructor throws
                // UriFormatException. The catch reports it like any other failure, without sending
                // a request.
                Uri uri = new Uri(api + method);

                string param = Newtonsoft.Json.JsonConvert.SerializeObject(solicitacaoFinalizarRequest);

                using var content = new StringContent(param, Encoding.UTF8, "application/json");

                // The reply is parsed only when the status is a success. Otherwise the caller gets
                // a MensagemResponse with the status in Mensagem.
                using HttpResponseMessage response = client.PostAsync(uri, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync();

                    mensagemResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<MensagemResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                if (mensagemResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mensagemResponse;
            }
            catch (Exception e)
            {
                if (mensagemResponse == null) mensagemResponse = new MensagemResponse();
                mensagemResponse.Mensagem = e.ToString();
                return mensagemResponse;
            }
        }

        /// <summary>
        /// Posts solicitacaoRegistroRequest to UniSolicitacao/RegistraSolicitacao and returns a
        /// MensagemResponse. Each call sends one POST and does not retry after a failure.
        /// </summary>
        public MensagemResponse RegistrarSolicitacao(SolicitacaoRegistroRequest solicitacaoRegistroRequest)
        {
            MensagemResponse mensagemResponse = new MensagemResponse();
            try
            {
                string api = URLUtils.UrlServicoUniSolicitacao;
                string method = "UniSolicitacao/RegistraSolicitacao";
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

                string param = Newtonsoft.Json.JsonConvert.SerializeObject(solicitacaoRegistroRequest);

                // The body is sent as UTF-8 with the application/json media type.
                using var content = new StringContent(param, Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(uri, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var json = response.Content.ReadAsStringAsync();

                    // A success-status body that holds Mensagem text is returned as is, because
                    // only a null result is turned into an error below.
                    mensagemResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<MensagemResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);
                if (mensagemResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mensagemResponse;
            }
            catch (Exception e)
            {
                if (mensagemResponse == null) mensagemResponse = new MensagemResponse();
                mensagemResponse.Mensagem = e.ToString();
                return mensagemResponse;
            }
        }

        /// <summary>
        /// Posts solicitacaoRetornarRequest to UniSolicitacao/RetornaSolicitacao and returns a
        /// MensagemResponse.
        /// </summary>
        public MensagemResponse RetornarSolicitacao(SolicitacaoRetornarRequest solicitacaoRetornarRequest)
        {
            MensagemResponse mensagemResponse = new MensagemResponse();
            try
            {
                string api = URLUtils.UrlServicoUniSolicitacao;
                string method = "UniSolicitacao/RetornaSolicitacao";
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

                string param = Newtonsoft.Json.JsonConvert.SerializeObject(solicitacaoRetornarRequest);

                using var content = new StringContent(param, Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(uri, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    // Waiting on Result here means a read failure arrives as AggregateException.
                    // The catch reports that wrapper's text.
                    var json = response.Content.ReadAsStringAsync();

                    mensagemResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<MensagemResponse>(json.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                // A null deserialized body is treated as invalid, as a non-success status is above.
                if (mensagemResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mensagemResponse;
            }
            catch (Exception e)
            {
                // As in every other method of this class, the object returned here is never null.
                if (mensagemResponse == null) mensagemResponse = new MensagemResponse();
                mensagemResponse.Mensagem = e.ToString();
                return mensagemResponse;
            }
        }
    }
}
