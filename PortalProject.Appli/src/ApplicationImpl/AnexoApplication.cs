/*
 * Sends an attachment request to the UniSolicitacao service as JSON over HTTP POST and hands back
 * the service's message object. The call is synchronous: it waits on the POST and on reading the
 * body. It turns any failure, including a non-success status or an empty reply, into text in
 * Mensagem instead of throwing.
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
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PortalProject.Appli.ApplicationImpl
{
    public class AnexoApplication : IAnexoApplication
    {

        /// <summary>
        /// Callers should check Mensagem instead of expecting an exception. A non-success status
        /// or an exception places its text in Mensagem.
        /// </summary>
        public MensagemResponse Anexar(AnexoRequest anexoRequest)
        {
            // Created before the try so the catch always has an object to fill.
            MensagemResponse mensagemResponse = new MensagemResponse();
            try
            {

                var url = URLUtils.UrlServicoUniSolicitacao;
                var operation = "UniSolicitacao/Anexo";
                string username = "ws";
                string pass = "PASSWORD_PLACEHOLDER";


                // Network credentials and automatic client certificate selection go on the
                // handler, which the HttpClient below takes over.
                HttpClientHandler handler = new HttpClientHandler
                {
                    Credentials = new NetworkCredential(username, pass),
                    ClientCertificateOptions = ClientCertificateOption.Automatic,
                };

                using HttpClient httpClient = new HttpClient(handler);
                httpClient.MaxResponseContentBufferSize = 99999999;
                // Service base URL plus the operation path, joined as plain text; a malformed
                // result throws UriFormatException, which the catch below handles.
                var endpoint = new Uri(url + operation);
                var json = JsonConvert.SerializeObject(anexoRequest);
                // serilizar o objeto para JSON
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                // converter
                using var result = httpClient.PostAsync(endpoint, content).Result;
                if (result.IsSuccessStatusCode)
                {
                    Task<string> jsonString = result.Content.ReadAsStringAsync();
                    // On success the reply replaces the initial object, so a body of JSON null
                    // leaves the variable null.
                    mensagemResponse = JsonConvert.DeserializeObject<MensagemResponse>(jsonString.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + result.StatusCode);
                // A null reply becomes an exception so the caller still receives an object with
                // Mensagem filled.
                if (mensagemResponse == null) throw new Exception("Dados Inválidos.");
                return mensagemResponse;
            }
            catch (Exception ex)
            {
                // Null only when the body deserialized to null; it is rebuilt so Mensagem can be
                // set.
                if (mensagemResponse == null) mensagemResponse = new MensagemResponse();
                mensagemResponse.Mensagem = ex.ToString();
            }
            return mensagemResponse;
        }
    }
}
