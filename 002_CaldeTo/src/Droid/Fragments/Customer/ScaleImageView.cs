using Android.Content;
using Android.Util;
using Android.Widget;

namespace CaldeTo.Droid.Fragments.Customer
{
    /// <summary>
    /// The full-size image view of the item image screen.
    /// </summary>
    public class ScaleImageView : ImageView
    {
        public ScaleImageView(Context context) : base(context)
        {
        }

        public ScaleImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
