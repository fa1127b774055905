using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Requirements, sides and add-ons of Helper.LastSelectedMenuItem before it goes into the
    /// cart.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ProcessExtrasActivity : SyvatorActivity
    {
    }
}
