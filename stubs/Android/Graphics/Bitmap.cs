// Stands in for Android.Graphics.Bitmap (Mono.Android). Created minimal by the core part of the stand-in
// (ImageView.SetImageBitmap and RemoteViews take it); the other part extends it (BitmapFactory).
namespace Android.Graphics
{
    /// <summary>
    /// A decoded image.
    /// </summary>
    public sealed partial class Bitmap : Java.Lang.Object
    {
    }
}
