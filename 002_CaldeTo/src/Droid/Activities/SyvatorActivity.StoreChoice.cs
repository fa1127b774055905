using System.Collections.Generic;
using System.Linq;
using Android.App;
using MenuItem = CaldeTo.Core.Client.Models.MenuItem;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity
    {
        /// <summary>
        /// Offers the stores that carry a scanned product: its items are grouped by store and the
        /// store names listed in a dialog; StoreChoice.OnStoreSelected goes on with the chosen
        /// store's items.
        /// </summary>
        void ShowStoreChoice(IEnumerable<MenuItem> items)
        {
            var choice = new StoreChoice { activity = this };
            choice.itemsGrouped = items.GroupBy(i => i.BusinessId).ToList();
            choice.storeNames = choice.itemsGrouped.Select(g => g.First().BusinessName).ToArray();
            choice.alertDialog = new AlertDialog.Builder(this)
                .SetTitle(Resource.String.choose_store)
                .SetItems(choice.storeNames, choice.OnStoreSelected)
                .Create();
            choice.alertDialog.Show();
        }

        /// <summary>
        /// The state of the store choice shown after a scan that found the item in several stores:
        /// the dialog, the found items grouped by store, and the store names in the dialog's order.
        /// </summary>
        private sealed partial class StoreChoice
        {
            internal SyvatorActivity activity;
            internal AlertDialog alertDialog;
            internal IEnumerable<IGrouping<string, MenuItem>> itemsGrouped;
            internal string[] storeNames;
        }
    }
}
