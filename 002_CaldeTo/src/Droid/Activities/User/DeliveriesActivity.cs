/*
 * Lists pending deliveries. Once the layout is added, it awaits DataServices.FetchDeliveries with
 * the loading indicator on. It then reads Helper.globalDeliveriesList and adds one
 * DeliveriesFragment per entry, in list order, each in its own committed transaction.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Fragments;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Staff list of pending delivery requests, opened from the home screen: each one is a
    /// DeliveriesFragment, which opens DeliveryDetailsActivity.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliveriesActivity : SyvatorActivity
    {
        LinearLayout deliveriesLayout;

        public DeliveriesActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_deliveries;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_deliveries, null, false);
            ContentView.AddView(view);
            deliveriesLayout = FindViewById<LinearLayout>(Resource.Id.deliveriesLayout);

            // The lambda is async, so OnCreate returns while the fetch runs. The fragments are
            // added later, when the await resumes.
            RunOnUiThread(async () =>
            {
                try
                {
                    StartLoading();
                    await DataServices.FetchDeliveries();
                    StopLoading();

                    // An empty list leaves the layout empty, with no message.
                    foreach (var delivery in Helper.globalDeliveriesList)
                    {
                        AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                        transaction.Add(deliveriesLayout.Id, new DeliveriesFragment(delivery, this));
                        transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // A failure hides the indicator and records the error. Entries added before it
                    // stay, and nothing is shown to the user.
                    StopLoading();
                    Crashes.TrackError(ex);
                }
            });
        }
    }
}
