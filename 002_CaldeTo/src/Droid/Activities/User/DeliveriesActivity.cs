using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Staff list of delivery requests, opened from the home screen.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliveriesActivity : SyvatorActivity
    {
    }
}
