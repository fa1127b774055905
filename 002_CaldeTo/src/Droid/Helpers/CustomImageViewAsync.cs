using Android.Content;
using Android.Util;
using FFImageLoading.Views;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// The app's image view for images loaded with FFImageLoading.
    /// </summary>
    public class CustomImageViewAsync : ImageViewAsync
    {
        public CustomImageViewAsync(Context context) : base(context)
        {
        }

        public CustomImageViewAsync(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The address of the image this view shows, set by the code that loads it.
        /// </summary>
        public string DataLocationUri { get; set; }
    }
}
