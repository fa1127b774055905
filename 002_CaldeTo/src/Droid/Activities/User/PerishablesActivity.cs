/*
 * Loads the user's perishable items once, when the screen is created, and adds one row per item,
 * each with its name and its expiry date as converted by ToAstTime. Rows are appended in the order
 * the list comes back, and nothing refreshes them later. A failed load stops the loading
 * indicator, records the error and leaves the list empty.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Perishables screen, reached through the "perishables" redirect: the perishable items the
    /// user bought, each with its expiry date, in the order the server sends them.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PerishablesActivity : SyvatorActivity
    {
        LinearLayout perishablesLayout;

        public PerishablesActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_perishables;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_perishables, null, false);
            ContentView.AddView(view);
            perishablesLayout = FindViewById<LinearLayout>(Resource.Id.perishablesLayout);

            // Running the async work on the UI thread lets the awaited load resume there, where
            // the rows can be added to the layout.
            RunOnUiThread(async () =>
            {
                try
                {
                    StartLoading();
                    var perishables = await DataServices.GetPerishablesList();
                    StopLoading();

                    foreach (var perishable in perishables)
                    {
                        // The row is inflated against the layout so its layout parameters apply,
                        // but it isn't attached until AddView, which avoids adding it twice.
                        var row = LayoutInflater.Inflate(Resource.Layout.cell_perishable, perishablesLayout, false);
                        row.FindViewById<TextView>(Resource.Id.perishableName).Text = (perishable.Brand + " " + perishable.Name).Trim();
                        row.FindViewById<TextView>(Resource.Id.perishableExpiration).Text = string.Format(Resources.GetString(Resource.String.perishable_expires), perishable.ExpirationDate.ToAstTime().ToShortDateString());
                        perishablesLayout.AddView(row);
                    }
                }
                catch (Exception ex)
                {
                    // The indicator may still be shown when the load fails, so it is stopped here
                    // too.
                    StopLoading();
                    Crashes.TrackError(ex);
                }
            });
        }
    }
}
