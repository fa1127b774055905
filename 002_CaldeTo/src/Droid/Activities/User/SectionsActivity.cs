using System;
using System.Collections.ObjectModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The sections of the department in Helper.LastSelectedGroup, each a SectionsAdapter row with
    /// its first items, and a chip per section (SectionTagAdapter).
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class SectionsActivity : SyvatorActivity
    {
        SectionsAdapter _sectionsAdapter;

        public SectionsActivity()
        {
            ShowBackButton = true;
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = true;
            try
            {
                // With no group selected this throws. The title stays unset and OnCreate then
                // fails inside its own catch.
                BarTitleString = Helper.LastSelectedGroup.Key;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var contentView = LayoutInflater.Inflate(Resource.Layout.sections_view, null, false);
                ContentView.AddView(contentView);

                StartLoading();
                // The department comes from the group's first item, so an empty group throws here
                // and the screen stays empty.
                var items = await DataServices.LoadDepartmentSections(Helper.LastSelectedBusiness.Id, Helper.LastSelectedGroup[0].SuperSectionId);
                StopLoading();

                // Sections keep the order in which their names first appear in the items. Each has
                // at least one item, so section[0] in EnterSection exists.
                var sections = new ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>>(
                    items.GroupBy(i => i.SectionName).Select(g => new MenuViewViewModel.Grouping<string, MenuItem>(g.Key, g)));

                var sectionsList = FindViewById<RecyclerView>(Resource.Id.rvSections);
                sectionsList.SetLayoutManager(new LinearLayoutManager(this));
                _sectionsAdapter = new SectionsAdapter(sections, Typeface.CreateFromAsset(Application.Assets, "FontAwesome.otf"), false, this);
                sectionsList.SetAdapter(_sectionsAdapter);

                var tagsList = FindViewById<RecyclerView>(Resource.Id.recyclerViewTags);
                tagsList.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
                // Chips are built from the same sections in the same order, so a chip's position
                // is also its section's index in the adapter. EnterSection relies on that.
                tagsList.SetAdapter(new SectionTagAdapter(new ObservableCollection<string>(sections.Select(s => s.Key)), this));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Called by SectionTagAdapter with the position of the tapped chip: opens all the items of
        /// that section in MenuActivity.
        /// </summary>
        public void EnterSection(int position)
        {
            try
            {
                // Tags are only set after the adapter, so _sectionsAdapter is set by the time a
                // chip is tapped.
                var section = _sectionsAdapter._superSections[position];
                var intent = new Intent(this, typeof(MenuActivity));
                intent.PutExtra("menuSearch", JsonConvert.SerializeObject(new MenuSearch
                {
                    BusinessId = Helper.LastSelectedBusiness.Id,
                    CategoryId = section[0].SectionId,
                    DepartmentId = section[0].SuperSectionId,
                    SearchType = SearchType.Section
                }));
                // The next screen's title is the section name in lower case.
                intent.PutExtra("title", section.Key.ToLower());
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
