using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Deli menu drawn from a DeliMenuViewViewModel.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliMenuViewActivity : SyvatorActivity
    {
        /// <summary>
        /// Called by DeliMenuViewViewModel after it regrouped its items. The screen draws no menu
        /// yet, so there is nothing to redraw.
        /// </summary>
        public void InvalidateLayout()
        {
        }
    }
}
