using System;
using System.Collections.ObjectModel;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Fragments;
using Microsoft.AppCenter.Crashes;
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
        public FavoriteStorePickerActivity()
        {
            ShowBackButton = true;
            ShowTopBar = true;
            ShowProfile = false;
            BarTitleResource = Resource.String.choose_store;
        }

        /// <summary>
        /// Lists the loaded stores (Helper.globalBusinessList); a tap on one calls SelectStore.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var contentView = LayoutInflater.Inflate(Resource.Layout.favorite_store_picker, null, false);
                ContentView.AddView(contentView);

                var storesLayout = FindViewById<RecyclerView>(Resource.Id.StoresLayout);
                storesLayout.SetLayoutManager(new LinearLayoutManager(this));
                storesLayout.SetAdapter(new BusinessesAdapter(this, new ObservableCollection<PlainBusiness>(Helper.globalBusinessList)));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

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
