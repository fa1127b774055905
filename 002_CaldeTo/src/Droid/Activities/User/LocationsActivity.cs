using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Fragments;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The user's delivery locations, a LocationFragment each, and the way to add one (a place
    /// from PlacePickerActivity, then AddLocationActivity). The "Redirect" extra says where
    /// choosing a location leads, and "PartOfOrder" says whether it is chosen for the order being
    /// placed. With a store chosen (Change, Store) the list carries each location's delivery cost
    /// from that store.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class LocationsActivity : SyvatorActivity
    {
        /// <summary>
        /// True while a screen waits for a location to be chosen; AddLocationActivity then makes
        /// the address it saves the selected delivery location and clears the flag.
        /// </summary>
        public static bool IsSelectingLocation;

        /// <summary>
        /// Where choosing a location leads, passed by name in the "Redirect" extra. Change is the
        /// default: it goes back to the cart with the new location.
        /// </summary>
        public enum Redirect
        {
            Change,
            Stores,
            Store,
            Payments
        }

        Redirect _redirect;
        bool _partOfOrder;
        LinearLayout _locationsLayout;

        public LocationsActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            ShouldHideCart = true;
            BarTitleResource = Resource.String.Locations_Title;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_locations, null, false);
            ContentView.AddView(view);

            Enum.TryParse(Intent.GetStringExtra("Redirect"), out _redirect);
            _partOfOrder = Intent.GetBooleanExtra("PartOfOrder", false);
            _locationsLayout = FindViewById<LinearLayout>(Resource.Id.locationsLayout);

            var addButton = FindViewById<Button>(Resource.Id.addLocationButton);
            addButton.Text = Resources.GetString(Resource.String.locations_add);
            addButton.Click += (sender, e) =>
            {
                StartActivityForResult(typeof(PlacePickerActivity), 0);
            };
        }

        /// <summary>
        /// A place was picked: it becomes a new location on AddLocationActivity.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                IsSelectingLocation = _partOfOrder;
                var intent = new Intent(this, typeof(AddLocationActivity));
                intent.PutExtra("chosenLocation", data.GetStringExtra("Location"));
                intent.PutExtra("Redirect", _redirect.ToString());
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Loads the locations again (one may have been added, edited or deleted) and lists them.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                StartLoading();
                if ((_redirect == Redirect.Change || _redirect == Redirect.Store) && Helper.LastSelectedBusiness != null)
                {
                    await DataServices.GetUserLocations(true, Helper.LastSelectedBusiness.Locations[0].Id);
                }
                else
                {
                    await DataServices.GetUserLocations();
                }
                StopLoading();

                _locationsLayout.RemoveAllViews();
                var transaction = SupportFragmentManager.BeginTransaction();
                foreach (var location in Helper.globalUserLocationList)
                {
                    transaction.Add(_locationsLayout.Id, new LocationFragment(location, this, _partOfOrder, _redirect));
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                StopLoading();
                Crashes.TrackError(ex);
            }
        }
    }
}
