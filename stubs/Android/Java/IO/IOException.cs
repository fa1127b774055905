// Stands in for Java.IO.IOException (Mono.Android): a failed input or output.
namespace Java.IO
{
    /// <summary>
    /// Thrown when reading or writing fails (a network error, a missing file).
    /// </summary>
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }
}
