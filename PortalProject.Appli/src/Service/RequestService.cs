/*
 * Posts an object as JSON to a web-service method and deserializes a successful reply into
 * TReturn, blocking the caller until the reply arrives. A non-success status or any exception,
 * including network, timeout or JSON errors, yields null instead of throwing.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;

namespace PortalProject.Appli.Service
{
    public class RequestService<TReturn> where TReturn : class
    {
        public TReturn MakePostRequest(string url, string method, object parameter)
        {
            try
            {
                using HttpClient httpClient = new HttpClient();
                // Caps the buffered reply at 256000 bytes; a larger body fails the read, which the
                // catch turns into null.
                httpClient.MaxResponseContentBufferSize = 256000;
                var paramString = JsonConvert.SerializeObject(parameter);
                using HttpContent content = new StringContent(paramString, Encoding.UTF8, "application/json");
                // Plain concatenation, so url must end with '/' when method doesn't start with
                // one.
                Uri end = new Uri(url + method);
                using var response = httpClient.PostAsync(end, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    var contents = response.Content.ReadAsStringAsync();

                    TReturn result = JsonConvert.DeserializeObject<TReturn>(contents.Result);

                    return result;
                }
                else
                {
                    return default(TReturn);
                }
            }
            catch
            {
                return default(TReturn);
            }
        }
    }
}
