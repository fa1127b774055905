using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Picks items of a list: takes "TitleResource" and "Model" (ItemPickerActivityModel as
    /// JSON) and returns "vals".
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ItemPickerActivity : SyvatorActivity
    {
    }
}
