using System.Net;
using System.Net.Http;

namespace CaldeTo.Core.Client.Http
{
    /// <summary>
    /// The outcome of a sent request. Status, reason and success are settable, since the session
    /// copies a failed token refresh onto the original response.
    /// </summary>
    public class RestResponse<T>
    {
        /// <summary>
        /// response may be null when the caller builds the result itself (the V2 login paths).
        /// </summary>
        public RestResponse(HttpResponseMessage response, T deserializedResponse)
        {
            DeserializedResponse = deserializedResponse;
            if (response != null)
            {
                IsSuccessStatusCode = response.IsSuccessStatusCode;
                StatusCode = response.StatusCode;
                ReasonPhrase = response.ReasonPhrase;
            }
        }

        public bool IsSuccessStatusCode { get; set; }

        public HttpStatusCode StatusCode { get; set; }

        public string ReasonPhrase { get; set; }

        public T DeserializedResponse { get; }
    }
}
