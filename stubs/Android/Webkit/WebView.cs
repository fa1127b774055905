// Stands in for Android.Webkit.WebView (Mono.Android): a view that shows web content. Nothing is rendered;
// it keeps the HTML it was given.
using Android.Content;
using Android.Views;

namespace Android.Webkit
{
    /// <summary>
    /// Shows a web page.
    /// </summary>
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        /// <summary>
        /// The HTML last loaded with LoadData.
        /// </summary>
        internal string Data { get; private set; }

        /// <summary>
        /// Shows the data (of the MIME type, in the encoding) as the page.
        /// </summary>
        public void LoadData(string data, string mimeType, string encoding)
        {
            Data = data;
        }
    }
}
