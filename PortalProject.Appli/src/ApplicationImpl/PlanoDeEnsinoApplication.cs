/*
 * Fetches a PlanoDeEnsinoResponse from the portal web service. The request is posted as JSON to
 * PortalAluno/PlanoDeEnsino and the reply is parsed. Failures of any kind come back as a
 * PlanoDeEnsinoResponse whose Mensagem holds the exception text, so callers check Mensagem rather
 * than catching.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Data.Business;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;


namespace PortalProject.Appli.ApplicationImpl
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and visible only within its
    /// own assembly.
    /// </summary>
    class PlanoDeEnsinoApplication : IPlanoDeEnsinoApplication
    {
        public PlanoDeEnsinoResponse BuscarPlanoDeEnsino(PlanoDeEnsinoRequest planoDeEnsinoRequest)
        {
            PlanoDeEnsinoResponse response = new PlanoDeEnsinoResponse();
            try
            {
                var url = URLUtils.UrlServicoPortalAluno;
                var uri = "PortalAluno/PlanoDeEnsino";
                var user = "ws";
                var pass = "<service-password>";

                // The credentials are offered when the server asks for authentication. The
                // automatic certificate option lets the handler supply a client certificate from
                // the device store by itself.
                var httpClientHandler = new HttpClientHandler()
                {
                    Credentials = new NetworkCredential(user, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };

                using var httpClient = new HttpClient(httpClientHandler);
                httpClient.MaxResponseContentBufferSize = 99999999;

                var solicitarServico = new Uri(url + uri);
                var postJson = JsonConvert.SerializeObject(planoDeEnsinoRequest);
                using var content = new StringContent(postJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage responseMessage = httpClient.PostAsync(solicitarServico, content).Result;
                // On a non-success status the status text is returned in Mensagem through the
                // catch.
                if (responseMessage.IsSuccessStatusCode)
                {
                    Task<string> responseString = responseMessage.Content.ReadAsStringAsync();
                    response = JsonConvert.DeserializeObject<PlanoDeEnsinoResponse>(responseString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + responseMessage.StatusCode);

                // Guards against a body that parses to null by turning it into error text.
                if (response == null) throw new System.Exception("Dados Inválidos.");
                return response;
            }
            catch (Exception ex)
            {
                if (response == null) response = new PlanoDeEnsinoResponse();
                response.Mensagem = ex.ToString();
            }
            return response;
        }

    }
}
