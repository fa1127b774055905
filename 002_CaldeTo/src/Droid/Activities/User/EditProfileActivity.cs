using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Edit the signed-in user's profile, opened from the side menu.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class EditProfileActivity : SyvatorActivity
    {
    }
}
