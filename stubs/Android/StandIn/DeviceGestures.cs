// Part of the Android stand-in's device (no Android counterpart), added by the non-core part of the
// stand-in: the pull-to-refresh gesture, and the app's process ending (Java.Lang.Runtime.Exit).
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Views;

namespace AndroidStandIn
{
    public static partial class Device
    {
        /// <summary>
        /// Pulls down the refreshable container (SwipeRefreshLayout) that holds the shown view with this id
        /// name, or is it: it shows its spinner and raises Refresh.
        /// </summary>
        public static void PullToRefresh(string idName)
        {
            Act(() =>
            {
                for (var v = FindShown(idName); v != null; v = v.Parent as View)
                {
                    if (v is SwipeRefreshLayout layout)
                    {
                        layout.Pull();
                        return;
                    }
                }

                throw new ActionException("#" + idName + " is not in a view that refreshes when pulled");
            });
        }

        /// <summary>
        /// The app's process ends: in a later turn of the UI thread its screens and dialogs are gone, with
        /// no lifecycle calls (a killed process runs none).
        /// </summary>
        internal static void ExitApp(int status)
        {
            Loop.Post(() =>
            {
                lock (Lock)
                {
                    Stack.Clear();
                    OpenDialogs.Clear();
                }

                AddEvent("the app's process exited (status " + status + ")");
            });
        }
    }
}
