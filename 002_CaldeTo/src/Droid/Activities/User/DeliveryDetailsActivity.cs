using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Detail of Helper.LastSelectedDelivery, opened from a delivery entry.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliveryDetailsActivity : SyvatorActivity
    {
    }
}
