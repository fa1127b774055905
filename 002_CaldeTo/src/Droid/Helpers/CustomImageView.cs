using Android.Content;
using Android.Util;
using Android.Widget;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// The app's image view, used in layouts and built in code.
    /// </summary>
    public class CustomImageView : ImageView
    {
        public CustomImageView(Context context) : base(context)
        {
        }

        public CustomImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
