using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// A department's sections with their items, and a strip of section tags (SectionTagAdapter).
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class SectionsActivity : SyvatorActivity
    {
        /// <summary>
        /// Called by SectionTagAdapter with the position of the tapped tag. The screen draws no
        /// sections yet, so there is none to enter.
        /// </summary>
        public void EnterSection(int position)
        {
        }
    }
}
