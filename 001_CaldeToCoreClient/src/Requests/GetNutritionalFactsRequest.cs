/*
 * Fetches nutrition facts with its own HttpClient, outside the base request type. Get appends the
 * given number to Constants.NutriUrl, sends a GET and deserializes the JSON body with Json.NET
 * into a NutritionalFactsObject. A non-success status or any exception raised inside the try block
 * makes it return null instead of throwing.
 */
using CaldeTo.Core.Client.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Looks up nutrition facts directly over HTTP, outside the Fenvolix request pipeline.
    /// </summary>
    public class GetNutritionalFactsRequest
    {
        public async static Task<NutritionalFactsObject> Get(string ndbno)
        {
            using (HttpClient client = new HttpClient())
            {
                string url = Constants.NutriUrl + ndbno;
                // The Uri is built before the try block, so a malformed URL throws to the caller
                // rather than becoming null; a null ndbno leaves just Constants.NutriUrl.
                using (var message = new HttpRequestMessage(HttpMethod.Get, new Uri(url)))
                {
                    try
                    {
                        var response = await client.SendAsync(message).ConfigureAwait(false);
                        // Any non-2xx status yields null, so callers cannot tell a missing item
                        // from a server error.
                        if (!response.IsSuccessStatusCode)
                        {
                            return null;
                        }

                        var resKey = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        return JsonConvert.DeserializeObject<NutritionalFactsObject>(resKey);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
            }
        }
    }
}
