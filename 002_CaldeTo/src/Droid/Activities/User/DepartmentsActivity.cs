/*
 * Shows the current store's items grouped by department, or, when the starting intent has a
 * SearchTerm extra, the items a text search finds. OnCreate loads the items with the loading
 * indicator on. It groups them by SuperSectionName and adds one DepartmentFragment per group; each
 * fragment gets the shared progress bar. OnResume hides that indicator again whenever the screen
 * comes back to the front.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Fragments;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The departments of Helper.LastSelectedBusiness, each a DepartmentFragment with its first
    /// items; with a "SearchTerm" extra (a search link), the items found for it, by department.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DepartmentsActivity : SyvatorActivity
    {
        public DepartmentsActivity()
        {
            ShowBackButton = true;
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = true;
            try
            {
                // With no store selected this read throws; the error is only recorded and the
                // default title stays.
                BarTitleString = Helper.LastSelectedBusiness.ShortName;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// async void: the layout is added before the first await, and the rest finishes after
        /// OnCreate has returned. Any later failure, including a missing store, is only recorded.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var contentView = LayoutInflater.Inflate(Resource.Layout.departments_view, null, false);
                ContentView.AddView(contentView);

                var searchTerm = Intent.GetStringExtra("SearchTerm");

                StartLoading();
                // A null or empty SearchTerm loads the store's departments. Any other value runs a
                // text search for it in the same store.
                var items = string.IsNullOrEmpty(searchTerm)
                    ? await DataServices.LoadBusinessDepartments(Helper.LastSelectedBusiness.Id)
                    : await DataServices.SearchItems(Helper.LastSelectedBusiness.Id, new MenuSearch { BusinessId = Helper.LastSelectedBusiness.Id, SearchType = SearchType.Text, SearchString = searchTerm }, 26);
                StopLoading();

                var departmentsLayout = FindViewById<LinearLayout>(Resource.Id.DepartmentsLayout);
                // GroupBy keeps the order in which each SuperSectionName first appears. So with
                // items in departments A, B, A the cards show A (two items) and then B.
                foreach (var department in items.GroupBy(i => i.SuperSectionName))
                {
                    var group = new MenuViewViewModel.Grouping<string, MenuItem>(department.Key, department);
                    var transaction = SupportFragmentManager.BeginTransaction();
                    transaction.Add(departmentsLayout.Id, new DepartmentFragment(group, this, false, ProgressBar));
                    transaction.Commit();
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// A department card shows the progress bar when it opens the item list; it is hidden again
        /// on coming back.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();
                StopLoading();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
