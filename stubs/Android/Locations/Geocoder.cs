// Stands in for Android.Locations (Mono.Android), which the app only imports: the namespace holds its
// Geocoder class, with none of its members (none is used).
namespace Android.Locations
{
    /// <summary>
    /// Turns addresses into coordinates and back.
    /// </summary>
    public sealed class Geocoder : Java.Lang.Object
    {
        Geocoder()
        {
        }
    }
}
