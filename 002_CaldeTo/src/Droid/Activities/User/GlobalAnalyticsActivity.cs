/*
 * Shows a sales dashboard: year-to-date totals, month-over-month and rolling-month comparisons, a
 * year-over-year month card, today, yesterday and pending figures, a gender split and a
 * top-products list. OnCreate adds the layout to the base activity's ContentView, caches every
 * label, and calls RefreshInfo; a pull on the SwipeRefreshLayout calls it again. RefreshInfo
 * resets the shared Helper.YTDObject and Helper.MoMObject, then starts one background task per
 * analytics request. Each task returns to the UI thread to call StopLoading and redraw. LoadInfo
 * rewrites every label from the data that has arrived, so it runs several times per refresh, once
 * per finished request, and a last task spins on the loading flags before it stops the refresh
 * spinner.
 */
using System;
using System.Text;
using Xamarin.Essentials;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using CaldeTo.Core.Data;
using AndroidX.SwipeRefreshLayout.Widget;
using CaldeTo.Core.Client.Models;
using AndroidX.Fragment.App;
using Android.Graphics.Drawables;
using System.Globalization;
using System.Threading.Tasks;
using Android.Widget;
using CaldeTo.Droid.Fragments;
using Android.Icu.Text;
using CaldeTo.Core.Helpers;

namespace CaldeTo.Droid.Activities.User
{
    [Activity(Label = "Syvator ToGo")]

    public class GlobalAnalyticsActivity : SyvatorActivity
    {
        /// <summary>
        /// Set at the start of each refresh and cleared when the year-over-year request finishes.
        /// </summary>
        private bool loadingYearMom;
        /// <summary>
        /// Result of GetYearMoMAnalytics; while it is null, LoadInfo hides MomYearCard instead of
        /// filling it.
        /// </summary>
        private MoMObject yearMoM;
        /// <summary>
        /// Written by the request tasks and read by the task that spins until they clear; volatile
        /// makes each write visible to that reader thread.
        /// </summary>
        volatile bool loadingYtd, loadingMom, loadingWow, loadingProducts;
        LinearLayout MomYearCard;
        TextView YearSalesMonthPercentage;
        TextView YearPreviousMonthSales, YearPreviousMonthDates, YearPreviousMonthOrders;
        TextView YearCurrentMonthSales, YearCurrentMonthDates, YearCurrentMonthOrders;
        LinearLayout ProductLayout;
        TextView YtdSales, YtdDates, YtdOrders;
        TextView SalesWeekPercentage, SalesMonthPercentage;
        TextView PreviousMonthSales, PreviousMonthDates, PreviousMonthOrders;
        TextView CurrentMonthSales, CurrentMonthDates, CurrentMonthOrders;
        TextView PreviousWeekSales, PreviousWeekDates, PreviousWeekOrders;
        TextView CurrentWeekSales, CurrentWeekDates, CurrentWeekOrders;
        TextView YesterdaySales, YesterdayOrders;
        TextView TodaySales, TodayOrders;
        TextView PendingSales, PendingOrders;

        TextView MaleCount, FemaleCount, OtherCount;
        TextView MalePercent, FemalePercent, OtherPercent;
        SwipeRefreshLayout refresher;
        /// <summary>
        /// Sets the base activity's options at construction, ahead of OnCreate: top bar with back
        /// button and title, no profile, and the base refresh control turned off.
        /// </summary>
        public GlobalAnalyticsActivity()
        {
            this.ShowTopBar = true;
            this.ShowProfile = false;
            this.ShowBackButton = true;
            this.BarTitleResource = Resource.String.title_global_analytics;
            this.EnableRefreshControl = false;
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);

            // Inflated without a parent and added to ContentView before the lookups below, because
            // FindViewById searches the activity's view tree and would not find these views
            // otherwise.
            var view = LayoutInflater.Inflate(Resource.Layout.activity_global_Analytics, null, false);
            ContentView.AddView(view);


            ProductLayout = FindViewById<LinearLayout>(Resource.Id.productLayout);

            YtdSales = FindViewById<TextView>(Resource.Id.YtdSales);
            YtdDates = FindViewById<TextView>(Resource.Id.YtdDates);
            YtdOrders = FindViewById<TextView>(Resource.Id.YtdOrders);


            YesterdaySales = FindViewById<TextView>(Resource.Id.YesterdaySales);
            YesterdayOrders = FindViewById<TextView>(Resource.Id.YesterdayOrders);

            TodaySales = FindViewById<TextView>(Resource.Id.TodaySales);
            TodayOrders = FindViewById<TextView>(Resource.Id.TodayOrders);

            PendingSales = FindViewById<TextView>(Resource.Id.PendingSales);
            PendingOrders = FindViewById<TextView>(Resource.Id.PendingOrders);


            MaleCount = FindViewById<TextView>(Resource.Id.MaleCount);
            FemaleCount = FindViewById<TextView>(Resource.Id.FemaleCount);
            OtherCount = FindViewById<TextView>(Resource.Id.OtherCount);


            MalePercent = FindViewById<TextView>(Resource.Id.MalePercent);
            FemalePercent = FindViewById<TextView>(Resource.Id.FemalePercent);
            OtherPercent = FindViewById<TextView>(Resource.Id.OtherPercent);


            SalesMonthPercentage = FindViewById<TextView>(Resource.Id.SalesMonthPercentage);
            MomYearCard = FindViewById<LinearLayout>(Resource.Id.MomYearCard);
            YearSalesMonthPercentage = FindViewById<TextView>(Resource.Id.YearSalesMonthPercentage);
            YearPreviousMonthSales = FindViewById<TextView>(Resource.Id.YearPreviousMonthSales);
            YearPreviousMonthDates = FindViewById<TextView>(Resource.Id.YearPreviousMonthDates);
            YearPreviousMonthOrders = FindViewById<TextView>(Resource.Id.YearPreviousMonthOrders);
            YearCurrentMonthSales = FindViewById<TextView>(Resource.Id.YearCurrentMonthSales);
            YearCurrentMonthDates = FindViewById<TextView>(Resource.Id.YearCurrentMonthDates);
            YearCurrentMonthOrders = FindViewById<TextView>(Resource.Id.YearCurrentMonthOrders);

            SalesWeekPercentage = FindViewById<TextView>(Resource.Id.SalesWeekPercentage);
            PreviousMonthSales = FindViewById<TextView>(Resource.Id.PreviousMonthSales);
            PreviousMonthDates = FindViewById<TextView>(Resource.Id.PreviousMonthDates);
            PreviousMonthOrders = FindViewById<TextView>(Resource.Id.PreviousMonthOrders);
            CurrentMonthSales = FindViewById<TextView>(Resource.Id.CurrentMonthSales);
            CurrentMonthDates = FindViewById<TextView>(Resource.Id.CurrentMonthDates);
            CurrentMonthOrders = FindViewById<TextView>(Resource.Id.CurrentMonthOrders);

            PreviousWeekSales = FindViewById<TextView>(Resource.Id.PreviousWeekSales);
            PreviousWeekDates = FindViewById<TextView>(Resource.Id.PreviousWeekDates);
            PreviousWeekOrders = FindViewById<TextView>(Resource.Id.PreviousWeekOrders);
            CurrentWeekSales = FindViewById<TextView>(Resource.Id.CurrentWeekSales);
            CurrentWeekDates = FindViewById<TextView>(Resource.Id.CurrentWeekDates);
            CurrentWeekOrders = FindViewById<TextView>(Resource.Id.CurrentWeekOrders);

            refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);

            // The handler is marked async but awaits nothing, so it returns as soon as RefreshInfo
            // has started its tasks.
            refresher.Refresh += async (sender, e) =>
            {
                RefreshInfo();
            };

            // OnCreate already runs on the UI thread, so RunOnUiThread invokes RefreshInfo at once
            // and the first load starts as soon as the views are cached.
            RunOnUiThread(() =>
            {

                RefreshInfo();

            });

        }

        /// <summary>
        /// Starts every analytics request in parallel and returns without waiting. When a request
        /// completes, its UI-thread callback calls StopLoading and then either LoadInfo or the
        /// product-list rebuild, so the screen fills in piece by piece in whatever order the
        /// responses arrive.
        /// </summary>
        private void RefreshInfo()
        {
            #region vars
            // All flags are raised before any task starts, so the spinning task at the end cannot
            // see them all false before the requests have run.
            loadingYtd = true;
            loadingMom = true;
            loadingWow = true;
            loadingYearMom = true;
            loadingProducts = true;
            // New objects replace the shared ones read by LoadInfo, so figures from a previous
            // refresh are not drawn again.
            Helper.YTDObject = new YTDObject();
            Helper.MoMObject = new MoMObject();
            #endregion
            StartLoading();
            refresher.Refreshing = true;

            Task.Run(async () =>
            {
                // Only this result is kept in a field; the other calls' results aren't stored
                // here, and LoadInfo reads Helper.YTDObject and Helper.MoMObject instead.
                yearMoM = await DataServices.GetYearMoMAnalytics(null);
                RunOnUiThread(() =>
                {
                    StopLoading();
                    LoadInfo();
                });
                loadingYearMom = false;
            });

            Task.Run(async () =>
            {
                await DataServices.GetYTDAnalytics("");
                RunOnUiThread(() =>
                {
                    StopLoading();
                    LoadInfo();
                });
                loadingYtd = false;
            });
            Task.Run(async () =>
            {
                await DataServices.GetMoMAnalytics();
                RunOnUiThread(() =>
                {
                    StopLoading();
                    LoadInfo();
                });
                loadingMom = false;
            });
            Task.Run(async () =>
            {
                await DataServices.GetWoWAnalytics();
                RunOnUiThread(() =>
                {
                    StopLoading();
                    LoadInfo();
                });
                loadingWow = false;
            });
            Task.Run(async () =>
            {
                await DataServices.GetProductsAnalytics("");
                loadingProducts = false;
                RunOnUiThread(() =>
                {

                    StopLoading();

                    ProductLayout.RemoveAllViews();
                    // With a null or empty TopProducts list, the product area stays empty after
                    // the views are cleared.
                    if (Helper.MoMObject.TopProducts != null && Helper.MoMObject.TopProducts.Count > 0)
                    {
                        foreach (var productItem in Helper.MoMObject.TopProducts)
                        {
                            // Each product gets its own transaction that adds a
                            // TopProductFragement into ProductLayout. CommitAllowingStateLoss lets
                            // the commit go through even after the activity's state has been
                            // saved, where Commit would throw.
                            AndroidX.Fragment.App.FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                            Fragments.TopProductFragement ProductContainer = new Fragments.TopProductFragement(productItem, this);
                            transaction.Add(ProductLayout.Id, ProductContainer);
                            transaction.CommitAllowingStateLoss();
                        }
                    }
                });
            });

            Task.Run(() =>
            {
                // Spins without sleeping until the YTD, MoM, WoW and products flags are all false,
                // then hides the refresh spinner on the UI thread.
                do { } while (loadingMom || loadingWow || loadingYtd || loadingProducts);
                RunOnUiThread(() =>
               {
                   refresher.Refreshing = false;
               });
            });


        }
        /// <summary>
        /// Drops the cents from the currency text, e.g. 1234.5 as "$1,234.50" gives "$1,234".
        /// The amount is truncated and formatted with no decimals in the current culture.
        /// </summary>
        string NoCentsCurrency(decimal amount)
        {
            var response = Math.Truncate(amount).ToString("C0");

            return response;
        }
        /// <summary>
        /// Rewrites every dashboard label from yearMoM, Helper.YTDObject and Helper.MoMObject. It
        /// is only called inside RunOnUiThread callbacks, so it always touches views on the UI
        /// thread.
        /// </summary>
        private void LoadInfo()
        {
            if (yearMoM != null)
            {
                MomYearCard.Visibility = ViewStates.Visible;
                YearPreviousMonthSales.Text = NoCentsCurrency(yearMoM.LastMonthSales);
                // Counts use the custom format 0.####, which drops a zero fraction: 12 becomes
                // "12" and 12.5 becomes "12.5", followed by the localized orders label.
                YearPreviousMonthOrders.Text = yearMoM.LastMonthOrderCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
                // Dates use a CultureInfo built from the profile's preferred language, while
                // currency amounts follow the thread's current culture through C0. This pattern
                // gives an abbreviated month, a two-digit day and a four-digit year.
                YearPreviousMonthDates.Text = yearMoM.StartDate.ToString("MMM dd, yyyy", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString())) + " - " + yearMoM.EndDate.ToString("MMM dd, yyyy", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString()));

                YearCurrentMonthSales.Text = NoCentsCurrency(yearMoM.CurrentMonthSales);
                YearCurrentMonthOrders.Text = yearMoM.CurrentMonthOrderCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
                YearCurrentMonthDates.Text = yearMoM.StartDate1.ToString("MMM dd, yyyy", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString())) + " - " + yearMoM.EndDate1.ToString("MMM dd, yyyy", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString()));

                // Growth is shown with its default ToString and a percent sign. A negative value
                // gets down_arrow and zero or above gets up_arrow, e.g. -3.5 shows "-3.5%" over
                // the down arrow.
                YearSalesMonthPercentage.Text = yearMoM.Growth.ToString() + "%";

                if (yearMoM.Growth < 0)
                {
                    YearSalesMonthPercentage.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.down_arrow));
                }
                else
                {
                    YearSalesMonthPercentage.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.up_arrow));
                }
            }
            else
            {
                MomYearCard.Visibility = ViewStates.Gone;
            }
            // The year is taken from the current UTC time after DateTimeExtensions.ToAstTime
            // converts it, not from device local time, so around New Year the label follows that
            // conversion.
            YtdDates.Text = "YTD (" + DateTimeExtensions.ToAstTime(DateTime.UtcNow).Year.ToString() + ")";
            YtdSales.Text = NoCentsCurrency(Helper.YTDObject.YtdSales);
            YtdOrders.Text = Helper.YTDObject.YtdCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);

            PreviousMonthSales.Text = NoCentsCurrency(Helper.MoMObject.LastMonthSales);
            PreviousMonthOrders.Text = Helper.MoMObject.LastMonthOrderCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
            // The "M" standard format is the culture's month-and-day pattern, so these ranges show
            // no year.
            PreviousMonthDates.Text = Helper.MoMObject.StartDate.ToString("M", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString())) + " - " + Helper.MoMObject.EndDate.ToString("M", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString()));

            CurrentMonthSales.Text = NoCentsCurrency(Helper.MoMObject.CurrentMonthSales);
            CurrentMonthOrders.Text = Helper.MoMObject.CurrentMonthOrderCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
            CurrentMonthDates.Text = Helper.MoMObject.StartDate1.ToString("M", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString())) + " - " + Helper.MoMObject.EndDate1.ToString("M", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString()));

            // Each share is its count divided by AllGenderCount, scaled to a percent and formatted
            // with F, which uses the culture's default decimals; e.g. 30 of 120 gives "25.00%" in
            // en-US.
            MalePercent.Text = (((double)Helper.YTDObject.MaleGenderCount / Helper.YTDObject.AllGenderCount) * 100).ToString("F") + "%";
            FemalePercent.Text = (((double)Helper.YTDObject.FemaleGenderCount / Helper.YTDObject.AllGenderCount) * 100).ToString("F") + "%";
            OtherPercent.Text = (((double)Helper.YTDObject.UnkownGenderCount / Helper.YTDObject.AllGenderCount) * 100).ToString("F") + "%";

            MaleCount.Text = Helper.YTDObject.MaleGenderCount.ToString("0.####");
            FemaleCount.Text = Helper.YTDObject.FemaleGenderCount.ToString("0.####");
            OtherCount.Text = Helper.YTDObject.UnkownGenderCount.ToString("0.####");
            SalesMonthPercentage.Text = Helper.MoMObject.Growth.ToString() + "%";

            if (Helper.MoMObject.Growth < 0)
            {
                SalesMonthPercentage.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.down_arrow));
            }
            else
            {
                SalesMonthPercentage.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.up_arrow));
            }


            // The PreviousWeek and CurrentWeek labels are filled from the rolling-month fields of
            // Helper.MoMObject, and SalesWeekPercentage comes from RollingMoMGrowth.
            PreviousWeekSales.Text = NoCentsCurrency(Helper.MoMObject.RollingLastMonthSales);
            PreviousWeekOrders.Text = Helper.MoMObject.RollingLastMonthCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
            PreviousWeekDates.Text = Helper.MoMObject.RollingLastMonthStartDate.ToString("M", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString())) + " - " + Helper.MoMObject.RollingLastMonthEndDate.ToString("M", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString()));

            CurrentWeekSales.Text = NoCentsCurrency(Helper.MoMObject.RollingCurrentMonthSales);
            CurrentWeekOrders.Text = Helper.MoMObject.RollingCurrentMonthCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
            CurrentWeekDates.Text = Helper.MoMObject.RollingCurrentMonthStartDate.ToString("M", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString())) + " - " + Helper.MoMObject.RollingCurrentMonthEndDate.ToString("M", new CultureInfo(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString()));
            SalesWeekPercentage.Text = (Helper.MoMObject.RollingMoMGrowth).ToString() + "%";



            if (Helper.MoMObject.RollingMoMGrowth < 0)
            {
                SalesWeekPercentage.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.down_arrow));
            }
            else
            {
                SalesWeekPercentage.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.up_arrow));
            }

            TodaySales.Text = NoCentsCurrency(Helper.MoMObject.TodaySales);

            PendingSales.Text = NoCentsCurrency(Helper.MoMObject.pendingSales);
            if (Helper.MoMObject.YesterdaySales == 0.00M)
            {
                YesterdaySales.Text = NoCentsCurrency(Helper.MoMObject.YesterdaySales);
            }
            else
            {
                YesterdaySales.Text = NoCentsCurrency(Helper.MoMObject.YesterdaySales);
            }

            YesterdayOrders.Text = Helper.MoMObject.YesterdaySalesCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
            TodayOrders.Text = Helper.MoMObject.TodaySalesCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
            PendingOrders.Text = Helper.MoMObject.PendingSalesCount.ToString("0.####") + " " + Resources.GetString(Resource.String.text_orders);
        }
    }


}
