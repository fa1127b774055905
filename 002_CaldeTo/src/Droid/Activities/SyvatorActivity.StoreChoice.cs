using System.Collections.Generic;
using System.Linq;
using Android.App;
using MenuItem = CaldeTo.Core.Client.Models.MenuItem;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity
    {
        /// <summary>
        /// The state of the store choice shown after a scan that found the item in several stores:
        /// the dialog, the found items grouped by store, and the store names in the dialog's order.
        /// </summary>
        private sealed partial class ee
        {
            internal SyvatorActivity activity;
            internal AlertDialog alertDialog1;
            internal IEnumerable<IGrouping<string, MenuItem>> itemsGrouped;
            internal string[] storeNames;
        }
    }
}
