using Android.Content;
using Android.Util;
using Android.Widget;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// A scroll view that tells whether it shows its top or its bottom end.
    /// </summary>
    public class LockableScrollView : ScrollView
    {
        public LockableScrollView(Context context) : base(context)
        {
        }

        public LockableScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// True while scrolled all the way up.
        /// </summary>
        public bool ReachedTop => ScrollY <= 0;

        /// <summary>
        /// True while the end of the content is in view: the content's height minus the visible
        /// height and the scroll offset is zero or less.
        /// </summary>
        public bool ReachedBottom
        {
            get
            {
                if (ChildCount == 0)
                {
                    return true;
                }

                var content = GetChildAt(ChildCount - 1);
                return content.Height - (Height + ScrollY) <= 0;
            }
        }
    }
}
