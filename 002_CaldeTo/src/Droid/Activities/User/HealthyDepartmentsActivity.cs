using System;
using System.Collections.ObjectModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The departments of Helper.LastSelectedBusiness that have healthy-choice items, one tile each
    /// (HealthyDepartmentTagAdapter); a tile opens the department's sections.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class HealthyDepartmentsActivity : SyvatorActivity
    {
        ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>> _departments;

        public HealthyDepartmentsActivity()
        {
            ShowBackButton = true;
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = true;
            BarTitleResource = Resource.String.isHealthy;
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var contentView = LayoutInflater.Inflate(Resource.Layout.healthy_departments_view, null, false);
                ContentView.AddView(contentView);

                StartLoading();
                var items = await DataServices.LoadBusinessHealthyDepartments(Helper.LastSelectedBusiness.Id);
                StopLoading();

                _departments = new ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>>(
                    items.GroupBy(i => i.SuperSectionName).Select(g => new MenuViewViewModel.Grouping<string, MenuItem>(g.Key, g)));

                var departmentsList = FindViewById<RecyclerView>(Resource.Id.rvHealthyDepartments);
                departmentsList.SetLayoutManager(new GridLayoutManager(this, 2));
                departmentsList.SetAdapter(new HealthyDepartmentTagAdapter(new ObservableCollection<string>(_departments.Select(d => d.Key)), this));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Called by HealthyDepartmentTagAdapter with the position of the tapped tile: the
        /// department becomes Helper.LastSelectedGroup and its sections open.
        /// </summary>
        public void EnterSection(int position)
        {
            try
            {
                Helper.LastSelectedGroup = _departments[position];
                StartActivity(new Intent(this, typeof(SectionsActivity)));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
