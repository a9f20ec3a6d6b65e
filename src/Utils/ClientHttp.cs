/*
 * Fetches JSON from the app's base address and deserializes it, as a List<T> from getResult or as
 * a single T from getSingleResult. Each call creates its own client with a 10-second timeout and
 * the x-authorization header, appends the given path to StaticParameters.BASE_URL as is, and logs
 * the full URL. Any exception, whether from a timeout, a non-success status or JSON that doesn't
 * match the target type, is caught and returned as null or default(T), so callers test the result
 * instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;



namespace DalriVik.Utils
{
    public class ClientHttp<T>
    {
        public ClientHttp()
        {
        }

        public async Task<List<T>> getResult(string url)
        {
            try
            {
                HttpClient client = new HttpClient();

                client.Timeout = TimeSpan.FromSeconds(10);


                client.DefaultRequestHeaders.Add("x-authorization", StaticParameters.xAuthKey);

                var urlRequest = StaticParameters.BASE_URL + url;
                Console.WriteLine("URL RICHIESTA: " + urlRequest);


                var content = await client.GetStringAsync(urlRequest);

                return JsonConvert.DeserializeObject<List<T>>(content);
            }
            catch (Exception e)
            {
                return null;
            }
        }


        public async Task<T> getSingleResult(string url)
        {
            try
            {
                HttpClient client = new HttpClient();

                client.Timeout = TimeSpan.FromSeconds(10);


                client.DefaultRequestHeaders.Add("x-authorization", StaticParameters.xAuthKey);

                var urlRequest = StaticParameters.BASE_URL + url;
                Console.WriteLine("URL RICHIESTA: " + urlRequest);


                var content = await client.GetStringAsync(urlRequest);

                return JsonConvert.DeserializeObject<T>(content);
            }
            catch (Exception e)
            {
                return default(T);
            }
        }



    }
}
