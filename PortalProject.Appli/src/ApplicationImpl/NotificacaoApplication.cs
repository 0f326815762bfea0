/*
 * Fetches notifications from the portal web service. It posts the given Autenticacao as JSON to
 * PortalAluno/Notificacoes and blocks until the reply arrives. A successful reply is parsed into a
 * NotificacaoResponse. Any failure returns a NotificacaoResponse whose Mensagem holds the
 * exception text, so callers check Mensagem rather than catching.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using Newtonsoft.Json;

namespace PortalProject.Appli.ApplicationImpl
{
    public class NotificacaoApplication : INotificacaoApplication
    {
        public NotificacaoResponse RetornaNotificacoes(Autenticacao autenticacao)
        {
            var response = new NotificacaoResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var uri = "PortalAluno/Notificacoes";
                var user = "ws";
                var pass = "<service-password>";

                var httpClientHandler = new HttpClientHandler()
                {
                    Credentials = new NetworkCredential(user, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };
                using var httpClient = new HttpClient(httpClientHandler);
                httpClient.MaxResponseContentBufferSize = 99999999;
                // Concatenated as text, so the base address needs a trailing slash.
                var solicitarServico = new Uri(url + uri);
                var postJson = JsonConvert.SerializeObject(autenticacao);
                using var content = new StringContent(postJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage responseMessage = httpClient.PostAsync(solicitarServico, content).Result;


                if (responseMessage.IsSuccessStatusCode)
                {
                    Task<string> responseString = responseMessage.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<NotificacaoResponse>(responseString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + responseMessage.StatusCode);

                // A reply that parses to null, such as a body of null, becomes an error, so
                // callers never receive null.
                if (response == null) throw new System.Exception("Dados Inválidos.");
                return response;
            }
            catch (Exception ex)
            {
                // Null only when that parse gave null; otherwise the initial empty object is
                // reused and only Mensagem is filled.
                if (response == null) response = new NotificacaoResponse();
                response.Mensagem = ex.ToString();
            }
            return response;
        }
    }
}
