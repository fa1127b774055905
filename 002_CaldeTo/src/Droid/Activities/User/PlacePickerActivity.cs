using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Picks a place on a map and returns it as a UserLocation in the "Location" extra.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PlacePickerActivity : SyvatorActivity
    {
    }
}
