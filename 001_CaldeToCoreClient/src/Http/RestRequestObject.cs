using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Deserializers;

namespace CaldeTo.Core.Client.Http
{
    /// <summary>
    /// The state of one request: URL with {name} placeholders, verb, path segments, query values,
    /// form parameters, JSON content and headers. The fluent calls in
    /// CaldeTo.Core.Client.Extensions fill it in.
    /// </summary>
    public abstract class RestRequestObject
    {
        /// <summary>
        /// One client for every request, as HttpClient is meant to be shared.
        /// </summary>
        protected static readonly HttpClient Client = new HttpClient();

        protected RestRequestObject()
        {
        }

        public string Url { get; set; }

        /// <summary>
        /// GET unless a verb is set; the last verb set wins.
        /// </summary>
        public HttpMethod Method { get; set; } = HttpMethod.Get;

        public Dictionary<string, string> UrlSegments { get; } = new Dictionary<string, string>();

        public List<KeyValuePair<string, string>> QueryParameters { get; } = new List<KeyValuePair<string, string>>();

        public List<KeyValuePair<string, string>> Parameters { get; } = new List<KeyValuePair<string, string>>();

        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public object RequestContent { get; set; }

        bool HasBody => Method != HttpMethod.Get && Method != HttpMethod.Head && Method != HttpMethod.Delete;

        /// <summary>
        /// Builds the address from Url without changing it, so the same request can be sent again
        /// (after a token refresh) with the same address.
        /// </summary>
        public Uri BuildUri()
        {
            var url = Url;
            foreach (var segment in UrlSegments)
                url = url.Replace("{" + segment.Key + "}", Uri.EscapeDataString(segment.Value ?? string.Empty));
            var query = HasBody ? QueryParameters : QueryParameters.Concat(Parameters);
            var queryText = string.Join("&", query.Select(q => Uri.EscapeDataString(q.Key) + "=" + Uri.EscapeDataString(q.Value ?? string.Empty)));
            if (queryText.Length > 0)
                url += (url.Contains("?") ? "&" : "?") + queryText;
            return new Uri(url);
        }

        /// <summary>
        /// A new message on every send: JSON content wins over form parameters, and bodiless verbs
        /// carry their parameters in the query string.
        /// </summary>
        public HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(Method, BuildUri());
            if (HasBody)
            {
                if (RequestContent != null)
                    message.Content = new StringContent(new JsonSerializer().Serialize(RequestContent), Encoding.UTF8, "application/json");
                else if (Parameters.Count > 0)
                    message.Content = new FormUrlEncodedContent(Parameters);
            }
            foreach (var header in Headers)
                message.Headers.TryAddWithoutValidation(header.Key, header.Value ?? string.Empty);
            return message;
        }

        internal static string Format(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A request whose reply body is read as T.
    /// </summary>
    public abstract class RestRequestObject<T> : RestRequestObject
    {
        /// <summary>
        /// Sends the request and reads the body as T on failure statuses too, since the service
        /// puts its Error text in the body. Network failures are not caught here.
        /// </summary>
        public virtual async Task<RestResponse<T>> ToResponseAsync()
        {
            using (var message = BuildMessage())
            {
                var response = await Client.SendAsync(message).ConfigureAwait(false);
                var body = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                return new RestResponse<T>(response, Deserialize(response, body));
            }
        }

        static T Deserialize(HttpResponseMessage response, string body)
        {
            var mediaType = response.Content?.Headers.ContentType?.MediaType ?? string.Empty;
            IDeserializer deserializer = mediaType == "text/xml" || mediaType == "application/xml"
                ? (IDeserializer)new DotNetXmlDeserializer()
                : new JsonDeserializer();
            var result = default(T);
            try
            {
                if (!string.IsNullOrEmpty(body))
                    result = deserializer.Deserialize<T>(body);
            }
            catch (Exception)
            {
            }
            // An empty or unreadable reply still gives the caller a response object carrying the
            // reason as its Error, since callers read DeserializedResponse.Error directly.
            if (result == null && typeof(Responses.FenvolixBaseResponse).IsAssignableFrom(typeof(T)))
            {
                result = (T)Activator.CreateInstance(typeof(T));
                ((Responses.FenvolixBaseResponse)(object)result).Error = response.IsSuccessStatusCode ? null : response.ReasonPhrase;
            }
            return result;
        }
    }
}
