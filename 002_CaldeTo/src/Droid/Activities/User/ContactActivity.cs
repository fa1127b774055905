using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Contact screen, opened from the side menu.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ContactActivity : SyvatorActivity
    {
    }
}
