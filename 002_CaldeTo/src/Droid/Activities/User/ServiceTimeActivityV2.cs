using Android.App;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Checkout step where the service time slot is chosen (HoursAdapterV2).
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ServiceTimeActivityV2 : SyvatorActivity
    {
        /// <summary>
        /// Called by HoursAdapterV2 with the tapped slot. The screen lists no slots yet, so
        /// nothing is chosen here.
        /// </summary>
        public void SelectTime(ServiceHour hour)
        {
        }
    }
}
