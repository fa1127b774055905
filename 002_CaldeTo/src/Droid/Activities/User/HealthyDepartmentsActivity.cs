using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The healthy-choice departments with a strip of tags (HealthyDepartmentTagAdapter).
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class HealthyDepartmentsActivity : SyvatorActivity
    {
        /// <summary>
        /// Called by HealthyDepartmentTagAdapter with the position of the tapped tag. The screen
        /// draws no sections yet, so there is none to enter.
        /// </summary>
        public void EnterSection(int position)
        {
        }
    }
}
