using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Order overview before it is sent.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class OverviewActivity : SyvatorActivity
    {
    }
}
