// Stands in for Android.Icu.Text (Mono.Android), which the app only imports: the namespace holds its
// SimpleDateFormat class, with none of its members (none is used).
namespace Android.Icu.Text
{
    /// <summary>
    /// Formats and parses dates by a pattern.
    /// </summary>
    public class SimpleDateFormat : Java.Lang.Object
    {
        SimpleDateFormat()
        {
        }
    }
}
