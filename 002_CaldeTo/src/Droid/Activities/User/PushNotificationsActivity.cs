using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Staff screen for push notifications, opened from the home screen.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PushNotificationsActivity : SyvatorActivity
    {
    }
}
