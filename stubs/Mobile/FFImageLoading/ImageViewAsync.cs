// Stand-in for FFImageLoading.Views.ImageViewAsync: the image view FFImageLoading loads into (the
// app's CustomImageViewAsync derives from it). FFImageLoading.Extensions is only imported by the app.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace FFImageLoading.Views
{
    /// <summary>
    /// An ImageView that image loads are put into.
    /// </summary>
    public class ImageViewAsync : ImageView
    {
        public ImageViewAsync(Context context) : base(context)
        {
        }

        public ImageViewAsync(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace FFImageLoading.Extensions
{
    internal static class ExtensionsNamespace
    {
    }
}
