using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Fragments;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Deli menu of Helper.LastSelectedBusiness (loaded by DataServices.LoadDeliMenu), drawn from a
    /// DeliMenuViewViewModel: one DeliMenuSectionFragment per section.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DeliMenuViewActivity : SyvatorActivity
    {
        /// <summary>
        /// The menu sorted into sections; set once the model's constructor has sorted it.
        /// </summary>
        protected DeliMenuViewViewModel Model;

        public DeliMenuViewActivity()
        {
            ShowBackButton = true;
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = true;
            try
            {
                BarTitleString = Helper.LastSelectedBusiness.ShortName;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                var contentView = LayoutInflater.Inflate(Resource.Layout.deli_menu_view, null, false);
                ContentView.AddView(contentView);

                // The model keeps only visible items; the whole deli menu is shown.
                foreach (var item in Helper.LastSelectedBusiness.ActiveMenu.Items)
                {
                    item.IsVisible = true;
                }

                Model = new DeliMenuViewViewModel(this);
                InvalidateLayout();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Called by DeliMenuViewViewModel after it sorted its items, and once the model is set:
        /// draws its sections again. The model's constructor calls it before Model is set; that
        /// call draws nothing.
        /// </summary>
        public virtual void InvalidateLayout()
        {
            if (Model == null)
            {
                return;
            }

            var sectionsLayout = FindViewById<LinearLayout>(Resource.Id.DeliSections);
            sectionsLayout.RemoveAllViews();
            foreach (var section in Model.ItemGroups)
            {
                var transaction = SupportFragmentManager.BeginTransaction();
                transaction.Add(sectionsLayout.Id, new DeliMenuSectionFragment(section, this));
                transaction.Commit();
            }
        }
    }
}
