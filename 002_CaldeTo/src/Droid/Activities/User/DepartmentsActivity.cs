using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Items of one department (Helper.LastSelectedGroup), or of the "SearchTerm" extra.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DepartmentsActivity : SyvatorActivity
    {
    }
}
