using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Staff picking screen for the store in the "StoreId" extra.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PickerActivity : SyvatorActivity
    {
    }
}
