using Android.App;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Results of a product scan ("fromProductScan", "belongsCategoryId",
    /// "belongsSectionId").
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ProductSearchActivity : SyvatorActivity
    {
    }
}
