using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Donation step of the checkout.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DonationsActivity : SyvatorActivity
    {
    }
}
