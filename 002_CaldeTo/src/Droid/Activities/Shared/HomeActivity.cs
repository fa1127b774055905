using Android.App;

namespace CaldeTo.Droid.Activities.Shared
{
    /// <summary>
    /// First screen for a user who is not signed in (SplashActivity starts it). It is the
    /// sign-in screen.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class HomeActivity : LoginActivity
    {
    }
}
