// Stands in for Android.Net.Uri (Mono.Android). Created minimal by the core part of the stand-in
// (ImageView.SetImageURI and Intent data need it); the other part of the stand-in extends it.
namespace Android.Net
{
    /// <summary>
    /// An immutable URI reference, kept as its text.
    /// </summary>
    public abstract partial class Uri : Java.Lang.Object
    {
        readonly string _text;

        private protected Uri(string text)
        {
            _text = text;
        }

        /// <summary>
        /// Creates a URI from its encoded text; like Android, it does not validate.
        /// </summary>
        public static Uri Parse(string uriString)
        {
            return new StringUri(uriString);
        }

        public override string ToString()
        {
            return _text;
        }

        sealed class StringUri : Uri
        {
            public StringUri(string text) : base(text)
            {
            }
        }
    }
}
