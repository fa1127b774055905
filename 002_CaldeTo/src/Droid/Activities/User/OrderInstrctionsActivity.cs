using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Order instructions step of the checkout.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class OrderInstrctionsActivity : SyvatorActivity
    {
    }
}
