/*
 * Fetches boleto data from the student portal web service. One call lists the boletos for an
 * authenticated student, and the other fetches a single boleto for a finance request. Each method
 * serializes its argument to JSON and posts it with a fresh HTTP client carrying the service
 * account credentials, then blocks for the reply. A successful body is deserialized into the
 * response type. Any failure (network error, non-success status or empty result) is caught and
 * returned as a response whose Mensagem holds the exception text, so callers never see an
 * exception from these calls.
 */
using SQLite;
using PortalProject.Appli.ApplicationInterface;
using System;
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
    public class BoletoApplication : IBoletoApplication
    {
        #region Atributos
        SQLiteConnection sqlConnection;
        #endregion

        #region Construtor
        public BoletoApplication()
        {
            sqlConnection = DependencyService.Get<IBancoDeDados>().DbConnection();
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Posts the Autenticacao object to PortalAluno/Boletos and returns the boletos the service
        /// lists for it.
        /// </summary>
        public BoletoLancamentoResponse BuscarBoletos(Autenticacao autenticacao)
        {
            var resultado = new BoletoLancamentoResponse();
            try
            {
                string url = URLUtils.UrlServicoPortalAluno;
                string metodo = "PortalAluno/Boletos";
                string username = "ws";
                string password = "YOUR_PASSWORD";

                HttpClientHandler clientHandler = new HttpClientHandler();
                clientHandler.Credentials = new NetworkCredential(username, password);
                // Automatic lets the handler supply a client certificate when the platform has
                // one.
                clientHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                // The base URL must end with a slash, since the method path is appended by plain
                // concatenation.
                var uri = new Uri(url + metodo);
                var inputJson = JsonConvert.SerializeObject(autenticacao);

                // Waiting on PostAsync through Result blocks the caller. Connection failures reach
                // the catch as an AggregateException.
                using var content = new StringContent(inputJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage response = client.PostAsync(uri, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var stringRetorno = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<BoletoLancamentoResponse>(stringRetorno.Result);
                }
                else
                    throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode);

                // A body of "null" or an empty body deserializes to null and is reported as
                // invalid data.
                if (resultado == null)
                    throw new Exception("Dados Inválidos.");


                return resultado;
            }
            catch (Exception erro)
            {
                if (resultado == null)
                    resultado = new BoletoLancamentoResponse();
                // ToString includes the exception type and stack trace, so Mensagem is longer than
                // a plain message.
                resultado.Mensagem = erro.ToString();
                return resultado;
            }
        }

        /// <summary>
        /// Same flow as BuscarBoletos, but it posts a FinanceiroRequest to PortalAluno/Boleto
        /// (singular) and fills a BoletoResponse.
        /// </summary>
        public BoletoResponse BaixarBoleto(FinanceiroRequest financeiroRequest)
        {
            var resultado = new BoletoResponse();
            try
            {
                string url = URLUtils.UrlServicoPortalAluno;
                string metodo = "PortalAluno/Boleto";
                string username = "ws";
                string password = "YOUR_PASSWORD";

                HttpClientHandler clientHandler = new HttpClientHandler();
                clientHandler.Credentials = new NetworkCredential(username, password);
                clientHandler.ClientCertificateOptions = ClientCertificateOption.Automatic;

                using HttpClient client = new HttpClient(clientHandler);
                client.MaxResponseContentBufferSize = 99999999;

                var uri = new Uri(url + metodo);
                var inputJson = JsonConvert.SerializeObject(financeiroRequest);

                using var content = new StringContent(inputJson, Encoding.UTF8, "application/json");
                using HttpResponseMessage response = client.PostAsync(uri, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    var stringRetorno = response.Content.ReadAsStringAsync();
                    resultado = JsonConvert.DeserializeObject<BoletoResponse>(stringRetorno.Result);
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
                    resultado = new BoletoResponse();
                // Any partly filled response from before the failure is kept, with the error text
                // added to it.
                resultado.Mensagem = erro.ToString();
                return resultado;
            }
        }
        #endregion
    }
}
