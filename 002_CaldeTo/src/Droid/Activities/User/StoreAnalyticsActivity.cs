using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Staff sales analytics of one store, opened from the home screen.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class StoreAnalyticsActivity : SyvatorActivity
    {
    }
}
