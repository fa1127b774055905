using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Detail of a deli menu item, opened from the deli menu lists.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliMenuItemActivity : SyvatorActivity
    {
    }
}
