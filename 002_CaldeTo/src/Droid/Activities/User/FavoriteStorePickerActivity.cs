using Android.App;
using Android.Content;
using CaldeTo.Core.Client.Models;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Picks the favourite store from the store list (BusinessesAdapter) for StoresActivity,
    /// which starts it for a result.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class FavoriteStorePickerActivity : SyvatorActivity
    {
        /// <summary>
        /// Returns the tapped store as JSON in the "Store" extra with Result.Ok and closes.
        /// </summary>
        public void SelectStore(PlainBusiness business)
        {
            var data = new Intent();
            data.PutExtra("Store", JsonConvert.SerializeObject(business));
            SetResult(Result.Ok, data);
            Finish();
        }
    }
}
