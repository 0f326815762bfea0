/*
 * Sends blocking HTTP GET or POST calls and deserializes a successful JSON body into TReturn with
 * Newtonsoft.Json. Both methods append method to url, wait on the async call, and pass the
 * response to one shared step that converts or throws.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;

namespace RequisicaoPattern
{
    public class RequestService<TReturn> where TReturn : class
    {
        public TReturn MakeGetRequest(string url, string method)
        {
            using HttpClient client = new HttpClient();
            // No separator is added, so "api/" + "users" gives "api/users" but "api" + "users"
            // gives "apiusers".
            var fullUrl = new Uri(url + method);
            using var response = client.GetAsync(fullUrl).Result;

            return RetornarObjeto(response);
        }

        public TReturn MakePostRequest(string url, string method, object parameter, long MaxResponseContentBufferSize = 256000)
        {
            var obj = JsonConvert.SerializeObject(parameter);
            using HttpClient client = new HttpClient();
            // A response body larger than this limit, 256000 bytes by default, makes PostAsync
            // fail.
            client.MaxResponseContentBufferSize = MaxResponseContentBufferSize;
            
            var fullUrl = new Uri(url + method);
            using var stringContent = new StringContent(obj, Encoding.UTF8, "application/json");
            using var response = client.PostAsync(fullUrl, stringContent).Result;

            return RetornarObjeto(response);
        }        

        private TReturn RetornarObjeto(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                var result = response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<TReturn>(result.Result);
            }
            else
                throw new Exception("Erro ao fazer requisição. Status Code: " + response.StatusCode + ", Erro:" + response.ToString());
        }
    }
}
