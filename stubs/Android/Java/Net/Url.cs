// Stands in for Java.Net.URL, URLConnection and HttpURLConnection (Mono.Android): reading a resource by URL,
// here over .NET's HttpClient, blocking the calling thread as Java's does. Failures are Java's IOException.
using System;
using Stream = System.IO.Stream;
using System.Net.Http;
using Java.IO;

namespace Java.Net
{
    /// <summary>
    /// A URL.
    /// </summary>
    public sealed class URL : Java.Lang.Object
    {
        readonly Uri _uri;

        /// <summary>
        /// Parses the URL; a malformed one is an IOException (Java's MalformedURLException is one).
        /// </summary>
        public URL(string spec)
        {
            if (!Uri.TryCreate(spec, UriKind.Absolute, out _uri))
            {
                throw new IOException("no protocol: " + spec);
            }
        }

        /// <summary>
        /// A connection to the URL, not yet connected (an HttpURLConnection for http and https).
        /// </summary>
        public URLConnection OpenConnection()
        {
            if (_uri.Scheme != Uri.UriSchemeHttp && _uri.Scheme != Uri.UriSchemeHttps)
            {
                throw new IOException("unknown protocol: " + _uri.Scheme);
            }

            return new HttpURLConnection(_uri);
        }

        public override string ToString()
        {
            return _uri.OriginalString;
        }
    }

    /// <summary>
    /// A connection to a URL's resource.
    /// </summary>
    public abstract class URLConnection : Java.Lang.Object
    {
        private protected URLConnection()
        {
        }

        /// <summary>
        /// Whether the connection is used for input (true unless set otherwise).
        /// </summary>
        public bool DoInput { get; set; } = true;

        public abstract void Connect();

        /// <summary>
        /// The body of the resource; it connects first if needed.
        /// </summary>
        public abstract Stream InputStream { get; }
    }

    /// <summary>
    /// A connection to an http or https URL: a GET request.
    /// </summary>
    public class HttpURLConnection : URLConnection
    {
        static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Uri _uri;
        HttpResponseMessage _response;

        internal HttpURLConnection(Uri uri)
        {
            _uri = uri;
        }

        /// <summary>
        /// Sends the request and waits for the response head; a failure is an IOException.
        /// </summary>
        public override void Connect()
        {
            if (_response != null)
            {
                return;
            }

            try
            {
                _response = Client.GetAsync(_uri, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult();
            }
            catch (System.Exception e) when (e is HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
            {
                throw new IOException(e.Message);
            }
        }

        /// <summary>
        /// The response body; an error status (400 and up) is an IOException, as Java's FileNotFoundException is.
        /// </summary>
        public override Stream InputStream
        {
            get
            {
                if (!DoInput)
                {
                    throw new IOException("Cannot read from URLConnection if doInput=false (call setDoInput(true))");
                }

                Connect();
                if ((int)_response.StatusCode >= 400)
                {
                    throw new IOException(_uri.ToString());
                }

                try
                {
                    return _response.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
                }
                catch (HttpRequestException e)
                {
                    throw new IOException(e.Message);
                }
            }
        }
    }
}
