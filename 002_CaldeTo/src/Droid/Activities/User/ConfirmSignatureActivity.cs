using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Signature confirmation screen. Fragments.cs imports its static members.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ConfirmSignatureActivity : SyvatorActivity
    {
    }
}
