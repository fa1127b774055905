// Stands in for AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout (Xamarin.AndroidX.SwipeRefreshLayout):
// a container the user pulls down to refresh. The stand-in device's PullToRefresh is the pull gesture.
using System;
using Android.Content;
using Android.Views;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    /// <summary>
    /// Raises Refresh when pulled down, and shows a spinner while Refreshing.
    /// </summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public event EventHandler Refresh;

        /// <summary>
        /// Whether the refresh spinner shows.
        /// </summary>
        public bool Refreshing { get; set; }

        /// <summary>
        /// The pull gesture: when enabled and not already refreshing, the spinner shows and Refresh is raised.
        /// </summary>
        internal void Pull()
        {
            if (!Enabled || Refreshing)
            {
                return;
            }

            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
