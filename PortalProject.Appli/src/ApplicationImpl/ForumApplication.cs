/*
 * Sends forum operations to the portal web service and turns each reply into a response object.
 * Every method follows the same path: build a handler with fixed service credentials, open a fresh
 * HttpClient, POST the JSON-serialized argument to an endpoint under
 * URLUtils.UrlServicoPortalAluno, block until the call finishes, and deserialize the body into the
 * method's response type. No state is kept between calls, so the methods can be called in any
 * order. Errors inside each call are caught and come back as exception text in the response's
 * message property, not as thrown exceptions.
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
    /// Each method creates and disposes its own client and handler within the call, so nothing is
    /// shared between calls. The six methods differ only in endpoint path, argument type, response
    /// type and the name of the message property.
    /// </summary>
    public class ForumApplication : IForumApplication
    {
        /// <summary>
        /// Posts the comment to Forum/AtualizarTopico and returns the service's MessageResponse. On
        /// any error the returned object holds the exception text in Mensagem instead of server
        /// data.
        /// </summary>
        public MessageResponse AtualizarTopico(ComentarioRequest comentarioRequest)
        {
            // Created before the request so that a failed request still returns a response object
            // with its Mensagem rather than null.
            MessageResponse mTaskResponse = new MessageResponse();

            // Everything that can fail, from building the URI to parsing the body, sits inside
            // this try. A bad base address, a network error or malformed JSON therefore all reach
            // the catch below.
            try
            {
                string apiBaseAddress = URLUtils.UrlServicoPortalAluno;
                string apiStringURL = "Forum/AtualizarTopico";

                String userName = "ws";
                String password = "<password>";

                // The NetworkCredential is used when the server answers with an authentication
                // challenge. ClientCertificateOption.Automatic lets the handler pick an available
                // client certificate for TLS.
                HttpClientHandler clientHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Automatic
                };

                using HttpClient client = new HttpClient(clientHandler);
                // Limits the buffered response body to 99,999,999 bytes. A longer body makes the
                // request fail, and the catch stores that error in Mensagem.
                client.MaxResponseContentBufferSize = 99999999;

                // The URI is built by plain string joining, so the base address must end with a
                // slash. For example, a base ending in /api/ gives .../api/Forum/AtualizarTopico.
                // An invalid result throws UriFormatException inside the try.
                Uri apiURL = new Uri(apiBaseAddress + apiStringURL);

                // Newtonsoft with default settings writes the request's public properties under
                // their C# names, so renaming a property changes the JSON field the service
                // receives.
                string serializeString = Newtonsoft.Json.JsonConvert.SerializeObject(comentarioRequest);

                using var content = new StringContent(serializeString, System.Text.Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(apiURL, content).Result;

                // On a non-success status the body is ignored, and the status goes to Mensagem
                // through the catch.
                if (response.IsSuccessStatusCode)
                {
                    // ReadAsStringAsync returns a task. Its .Result on the next line blocks the
                    // calling thread until the body is read, as PostAsync(...).Result does for the
                    // request.
                    var jsonString = response.Content.ReadAsStringAsync();

                    // An empty body or a JSON null makes DeserializeObject return null, which the
                    // check below catches. JSON of another shape still yields an object, with
                    // unmatched properties left at their defaults.
                    mTaskResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                // Ensures callers never receive null. The catch turns this exception into
                // Mensagem.
                if (mTaskResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mTaskResponse;
            }
            catch (Exception ex)
            {
                // mTaskResponse is null here only after the Dados Inválidos check threw, since
                // every earlier failure leaves the object created at the top in place.
                if (mTaskResponse == null) mTaskResponse = new MessageResponse();
                // ex.ToString() includes the exception type, message and stack trace, not only the
                // message.
                mTaskResponse.Mensagem = ex.ToString();
            }

            // Reached only through the catch, because a successful call returns inside the try.
            return mTaskResponse;
        }

        /// <summary>
        /// Same flow as AtualizarTopico. It posts a ComentarioAnexoRequest to Forum/InserirAnexo
        /// and returns its MessageResponse, or the error text in Mensagem.
        /// </summary>
        public MessageResponse InserirAnexo(ComentarioAnexoRequest comentarioAnexoRequest)
        {
            MessageResponse mTaskResponse = new MessageResponse();

            try
            {
                string apiBaseAddress = URLUtils.UrlServicoPortalAluno;
                string apiStringURL = "Forum/InserirAnexo";

                String userName = "ws";
                String password = "<password>";

                HttpClientHandler clientHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Automatic
                };

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                Uri apiURL = new Uri(apiBaseAddress + apiStringURL);

                string serializeString = Newtonsoft.Json.JsonConvert.SerializeObject(comentarioAnexoRequest);

                using var content = new StringContent(serializeString, System.Text.Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(apiURL, content).Result;

                // Any 2xx status counts as success. Redirects are followed by the handler before
                // this check, so only the final status is seen.
                if (response.IsSuccessStatusCode)
                {
                    var jsonString = response.Content.ReadAsStringAsync();

                    mTaskResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                if (mTaskResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mTaskResponse;
            }
            catch (Exception ex)
            {
                if (mTaskResponse == null) mTaskResponse = new MessageResponse();
                mTaskResponse.Mensagem = ex.ToString();
            }

            return mTaskResponse;
        }

        /// <summary>
        /// Same flow, posting the ComentarioRequest to Forum/InserirTopico. It shares its request
        /// type with AtualizarTopico, so only the endpoint path separates inserting a topic from
        /// updating one.
        /// </summary>
        public MessageResponse InserirTopico(ComentarioRequest comentarioRequest)
        {
            MessageResponse mTaskResponse = new MessageResponse();

            try
            {
                string apiBaseAddress = URLUtils.UrlServicoPortalAluno;
                string apiStringURL = "Forum/InserirTopico";

                String userName = "ws";
                String password = "<password>";

                HttpClientHandler clientHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Automatic
                };

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                Uri apiURL = new Uri(apiBaseAddress + apiStringURL);

                string serializeString = Newtonsoft.Json.JsonConvert.SerializeObject(comentarioRequest);

                using var content = new StringContent(serializeString, System.Text.Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(apiURL, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var jsonString = response.Content.ReadAsStringAsync();

                    mTaskResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                if (mTaskResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mTaskResponse;
            }
            catch (Exception ex)
            {
                if (mTaskResponse == null) mTaskResponse = new MessageResponse();
                mTaskResponse.Mensagem = ex.ToString();
            }

            return mTaskResponse;
        }


        /// <summary>
        /// Posts a TopicoRequest to Forum/Topico (singular). RetornaTopicos uses the same request
        /// and response types against Forum/Topicos, so the endpoint path is the only difference
        /// between them.
        /// </summary>
        public TopicoResponse RetornaDetalheTopicos(TopicoRequest topicoRequest)
        {
            TopicoResponse mTaskResponse = new TopicoResponse();

            try
            {
                string apiBaseAddress = URLUtils.UrlServicoPortalAluno;
                string apiStringURL = "Forum/Topico";

                String userName = "ws";
                String password = "<password>";

                HttpClientHandler clientHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Automatic
                };

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                Uri apiURL = new Uri(apiBaseAddress + apiStringURL);

                string serializeString = Newtonsoft.Json.JsonConvert.SerializeObject(topicoRequest);

                using var content = new StringContent(serializeString, System.Text.Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(apiURL, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var jsonString = response.Content.ReadAsStringAsync();

                    mTaskResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<TopicoResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                if (mTaskResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mTaskResponse;
            }
            catch (Exception ex)
            {
                if (mTaskResponse == null) mTaskResponse = new TopicoResponse();
                // TopicoResponse exposes its text as Message, not Mensagem as MessageResponse
                // does. Code handling these errors must read the property that matches the
                // response type.
                mTaskResponse.Message = ex.ToString();
            }

            return mTaskResponse;
        }
        
        /// <summary>
        /// Posts a TopicoRequest to Forum/Topicos. Errors come back in TopicoResponse.Message.
        /// </summary>
        public TopicoResponse RetornaTopicos(TopicoRequest topicoRequest)
        {
            TopicoResponse mTaskResponse = new TopicoResponse();

            try
            {
                string apiBaseAddress = URLUtils.UrlServicoPortalAluno;
                string apiStringURL = "Forum/Topicos";

                String userName = "ws";
                String password = "<password>";

                HttpClientHandler clientHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Automatic
                };

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                Uri apiURL = new Uri(apiBaseAddress + apiStringURL);

                string serializeString = Newtonsoft.Json.JsonConvert.SerializeObject(topicoRequest);

                using var content = new StringContent(serializeString, System.Text.Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(apiURL, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var jsonString = response.Content.ReadAsStringAsync();

                    mTaskResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<TopicoResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                if (mTaskResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mTaskResponse;
            }
            catch (Exception ex)
            {
                if (mTaskResponse == null) mTaskResponse = new TopicoResponse();
                mTaskResponse.Message = ex.ToString();
            }

            return mTaskResponse;
        }

        /// <summary>
        /// The fixed service credentials go in the handler, while the caller's Autenticacao travels
        /// as the JSON body to Forum/Disciplinas.
        /// </summary>
        public DisciplinaForumResponse RetornaDisciplinas(Autenticacao autenticacao)
        {
            DisciplinaForumResponse mTaskResponse = new DisciplinaForumResponse();

            try
            {
                string apiBaseAddress = URLUtils.UrlServicoPortalAluno;
                string apiStringURL = "Forum/Disciplinas";

                String userName = "ws";
                String password = "<password>";

                HttpClientHandler clientHandler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(userName, password),
                    ClientCertificateOptions = ClientCertificateOption.Automatic
                };

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                Uri apiURL = new Uri(apiBaseAddress + apiStringURL);

                string serializeString = Newtonsoft.Json.JsonConvert.SerializeObject(autenticacao);

                using var content = new StringContent(serializeString, System.Text.Encoding.UTF8, "application/json");

                using HttpResponseMessage response = client.PostAsync(apiURL, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var jsonString = response.Content.ReadAsStringAsync();

                    mTaskResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<DisciplinaForumResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                if (mTaskResponse == null)
                    throw new Exception("Dados Inválidos.");

                return mTaskResponse;
            }
            catch (Exception ex)
            {
                if (mTaskResponse == null) mTaskResponse = new DisciplinaForumResponse();
                // Like the topic methods, DisciplinaForumResponse carries errors in Message.
                mTaskResponse.Message = ex.ToString();
            }

            return mTaskResponse;
        }
    }
}
