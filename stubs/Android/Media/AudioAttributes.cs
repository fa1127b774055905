// Stands in for Android.Media.AudioAttributes (Mono.Android). Created minimal by the core part of the stand-in
// (NotificationChannel.SetSound takes it); the other part adds its Builder.
namespace Android.Media
{
    /// <summary>
    /// How a sound is used.
    /// </summary>
    public sealed partial class AudioAttributes : Java.Lang.Object
    {
    }
}
