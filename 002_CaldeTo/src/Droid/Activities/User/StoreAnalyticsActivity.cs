/*
 * Loads today's orders for the first business profile's store and lists each one as an
 * AnalyticsOrderFragment in one vertical layout. DataServices.GetTodayOrdersAnalytics fills
 * Helper.MoMObject, and this screen then reads its Active and Completed lists.
 */
using System;
using System.Linq;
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
    /// Staff sales analytics of one store, opened from the home screen once the user's business
    /// profiles are loaded: today's orders of the first profile's store, active then completed,
    /// each as an AnalyticsOrderFragment.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class StoreAnalyticsActivity : SyvatorActivity
    {
        /// <summary>
        /// Container that receives one fragment per order.
        /// </summary>
        LinearLayout storeOrdersLayout;

        public StoreAnalyticsActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_store_analytics;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_store_analytics, null, false);
            ContentView.AddView(view);
            storeOrdersLayout = FindViewById<LinearLayout>(Resource.Id.storeOrdersLayout);

            RunOnUiThread(async () =>
            {
                try
                {
                    // Without a profile nothing loads and the screen stays empty, with no message.
                    if (Helper.globalBusinessProfiles.Count == 0)
                    {
                        return;
                    }

                    StartLoading();
                    // Returns an error text, or null on success; on success the orders are in
                    // Helper.MoMObject.
                    var error = await DataServices.GetTodayOrdersAnalytics(Helper.globalBusinessProfiles[0].BusinessId);
                    StopLoading();
                    if (error != null)
                    {
                        Toast(error, ToastType.Error);
                        return;
                    }

                    // Active orders first, then completed. Each is a separate transaction on the
                    // same container, so the rows appear in this order.
                    foreach (var order in Helper.MoMObject.Active.Concat(Helper.MoMObject.Completed))
                    {
                        AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                        transaction.Add(storeOrdersLayout.Id, new AnalyticsOrderFragment(order, this));
                        transaction.Commit();
                    }
                }
                catch (Exception ex)
                {
                    // Hides the spinner on failure; the error is reported to App Center.
                    StopLoading();
                    Crashes.TrackError(ex);
                }
            });
        }
    }
}
