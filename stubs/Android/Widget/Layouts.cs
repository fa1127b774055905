// Stands in for Android.Widget.LinearLayout, RelativeLayout, FrameLayout, ScrollView and their
// LayoutParams (Mono.Android): view groups that arrange children.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Arranges children in a column or a row.
    /// </summary>
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        internal override bool StacksHorizontally => Orientation == Orientation.Horizontal;

        internal override ViewGroup.LayoutParams DefaultLayoutParams()
        {
            return Orientation == Orientation.Vertical ? new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) : new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public float Weight { get; set; }
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    /// <summary>
    /// Places children relative to each other.
    /// </summary>
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        internal override ViewGroup.LayoutParams DefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    /// <summary>
    /// Stacks children on top of each other.
    /// </summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        internal override ViewGroup.LayoutParams DefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    /// <summary>
    /// A frame whose one child scrolls vertically.
    /// </summary>
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, Android.Util.IAttributeSet attrs) : base(context)
        {
        }

        /// <summary>
        /// Scrolls, kept between the top and the end of the content (its child's height).
        /// </summary>
        public override void ScrollTo(int x, int y)
        {
            var child = GetChildAt(0);
            var max = child == null ? 0 : System.Math.Max(0, child.Height - Height);
            base.ScrollTo(0, System.Math.Max(0, System.Math.Min(y, max)));
        }
    }
}
