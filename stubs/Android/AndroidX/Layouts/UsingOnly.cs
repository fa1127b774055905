// Stands in for AndroidX.DrawerLayout.Widget.DrawerLayout (Xamarin.AndroidX.DrawerLayout) and
// AndroidX.CoordinatorLayout.Widget.CoordinatorLayout (Xamarin.AndroidX.CoordinatorLayout). The app only
// imports their namespaces; each holds its one container class.
using Android.Content;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>
    /// A container with drawers that slide in from the edges.
    /// </summary>
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    /// <summary>
    /// A frame that coordinates the behaviours of its children.
    /// </summary>
    public class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context)
        {
        }
    }
}
