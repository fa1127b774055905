using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Feedback on the order in the "OrderId" extra.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class LetUsKnowActivity : SyvatorActivity
    {
    }
}
