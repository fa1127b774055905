using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Perishables screen, reached through the "perishables" redirect.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PerishablesActivity : SyvatorActivity
    {
    }
}
