using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Deli menu of Helper.LastSelectedBusiness, opened after DataServices.LoadDeliMenu.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliMenuViewActivityV2 : SyvatorActivity
    {
    }
}
