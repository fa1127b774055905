/*
 * Shows each menu section as a row with a title, a "view all" label and a horizontal list of its
 * items, and turns a tap on the title or label into navigation. OnBindViewHolder maps the
 * section's Key to a SearchType. It does this by comparing the Key with localized resource strings
 * and with names on the first location of Helper.LastSelectedBusiness. It then wires both views
 * through SetClickAction. Two keys open a departments activity through OpenActivity; every other
 * key goes to OpenMenu, which logs the tap and starts MenuActivity with a serialized MenuSearch.
 * Each row's items are shown by a nested DynamicDepartmentMenuItemAdapter built at bind time.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Widget;
using System.Collections.ObjectModel;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Core.Client.Enums;
using Newtonsoft.Json;
using CaldeTo.Core.Data;
using Microsoft.AppCenter.Crashes;
using Android.Graphics;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Position n binds _superSections[n], and ItemCount is that collection's count.
    /// </summary>
    public class DynamicDepartmentAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Public and replaceable from outside; ItemCount guards against it being set to null.
        /// </summary>
        public ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>> _superSections;
        private Typeface _font;
        /// <summary>
        /// When true, each menu tap first shows the update message; the flag is also passed to
        /// every nested item adapter.
        /// </summary>
        private bool _versionIsBehind;
        private SyvatorActivity _context;
        /// <summary>
        /// Maps each view that already has a Click subscription to the action it should currently
        /// run; see SetClickAction.
        /// </summary>
        private readonly Dictionary<View, Action> _clickActions = new Dictionary<View, Action>();

        public DynamicDepartmentAdapter(ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>> superSections,
                                        Typeface font,
                                        bool versionIsBehind,
                                        SyvatorActivity context)
        {
            // A null collection becomes an empty one, so ItemCount and indexing work from the
            // start with zero rows.
            if (superSections == null)
            {
                superSections = new ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>>();
            }

            _superSections = superSections;
            _font = font;
            _context = context;
            _versionIsBehind = versionIsBehind;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing parent with attachToRoot false lets the row take its layout parameters from
            // the RecyclerView while leaving the attaching to it.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.dynamic_departments_list_item, parent, false);

            var vh = new SectionViewHolder(itemView);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                // If the holder is not a SectionViewHolder, or the section at this position is
                // null, the row keeps whatever it showed before.
                var viewHolder = holder as SectionViewHolder;
                var dept = _superSections[position];

                if (viewHolder == null || dept == null)
                {
                    return;
                }

                viewHolder.TitleLabel.Text = dept.Key;
                viewHolder.CountLbl.Typeface = _font;
                // The label uses _font because its text ends with the FontAwesome chevron glyph
                // after the localized "view all" text.
                viewHolder.CountLbl.Text = _context.Resources.GetString(Resource.String.view_all) + " " + Helpers.FontAwesome.FAChevronRight;

                // This is the default when no branch below matches the key. The chain is tested
                // top to bottom and the first match wins. For example, a key equal to the
                // favorites string gives SearchType.favorites even if a custom department had the
                // same name.
                SearchType searchType = SearchType.all;

                if (_context.Resources.GetString(Resource.String.created_for_you) == dept.Key)
                {
                    searchType = SearchType.CreatedForYou;
                }
                else if (_context.Resources.GetString(Resource.String.favorites) == dept.Key)
                {
                    searchType = SearchType.favorites;
                }
                else if (_context.Resources.GetString(Resource.String.top_selling) == dept.Key)
                {
                    searchType = SearchType.TopSelling;
                }
                else if (_context.Resources.GetString(Resource.String.popular) == dept.Key)
                {
                    searchType = SearchType.Popular;
                }
                else if (_context.Resources.GetString(Resource.String.recently_ordered) == dept.Key)
                {
                    searchType = SearchType.RecentlyOrdered;
                }
                else if (_context.Resources.GetString(Resource.String.recently_viewed) == dept.Key)
                {
                    searchType = SearchType.RecentlyViewed;
                }
                else if (_context.Resources.GetString(Resource.String.past_purchases) == dept.Key)
                {
                    searchType = SearchType.PastPurchases;
                }
                else if (_context.Resources.GetString(Resource.String.categories) == dept.Key || Helper.LastSelectedBusiness.Locations[0].SyvatorCatalogName == dept.Key)
                {
                    searchType = SearchType.category;
                }
                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment01Name == dept.Key)
                {
                    searchType = SearchType.customDepartment01;
                }
                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment02Name == dept.Key)
                {
                    searchType = SearchType.customDepartment02;
                }
                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment03Name == dept.Key)
                {
                    searchType = SearchType.customDepartment03;
                }
                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment04Name == dept.Key)
                {
                    searchType = SearchType.customDepartment04;
                }
                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment05Name == dept.Key)
                {
                    searchType = SearchType.customDepartment05;
                }
                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment06Name == dept.Key)
                {
                    searchType = SearchType.customDepartment06;
                }
                else if (_context.Resources.GetString(Resource.String.offers) == dept.Key)
                {
                    searchType = SearchType.offers;
                }
                else if (_context.Resources.GetString(Resource.String.popular_item_categories) == dept.Key)
                {
                    searchType = SearchType.Olo_PopularItems;
                }
                else if (_context.Resources.GetString(Resource.String.trending1) == dept.Key)
                {
                    searchType = SearchType.Olo_Trending;
                }
                else if (_context.Resources.GetString(Resource.String.favorites1) == dept.Key)
                {
                    searchType = SearchType.Olo_Favorites;
                }
                else if (_context.Resources.GetString(Resource.String.most_ordered) == dept.Key)
                {
                    searchType = SearchType.Olo_MostOrdered;
                }
                else if (_context.Resources.GetString(Resource.String.recents) == dept.Key)
                {
                    searchType = SearchType.Olo_Recents;
                }
                else if (_context.Resources.GetString(Resource.String.allergen_free_menu) == dept.Key)
                {
                    searchType = SearchType.AllergenFreeMenu;
                }
                else if (_context.Resources.GetString(Resource.String.previous_orders) == dept.Key)
                {
                    searchType = SearchType.Melrerel_PreviousOrders;
                }
                else if (_context.Resources.GetString(Resource.String.featured_promotions) == dept.Key)
                {
                    searchType = SearchType.Melrerel_FeaturedPromotions;
                }
                else if (_context.Resources.GetString(Resource.String.recommended_just_for_you) == dept.Key)
                {
                    searchType = SearchType.Melrerel_RecommendedJustForYou;
                }
                else if (_context.Resources.GetString(Resource.String.trending_now) == dept.Key)
                {
                    searchType = SearchType.Melrerel_TrendingNow;
                }
                else if (_context.Resources.GetString(Resource.String.favorites_today) == dept.Key)
                {
                    searchType = SearchType.Melrerel_FavoritesToday;
                }

                viewHolder.CountLbl.Clickable = true;

                // These two keys navigate to their own activities and ignore searchType; all other
                // keys open the menu with the type found above.
                if (_context.Resources.GetString(Resource.String.all_departments) == dept.Key)
                {
                    SetClickAction(viewHolder.TitleLabel, () => OpenActivity(typeof(DepartmentsActivity)));
                    SetClickAction(viewHolder.CountLbl, () => OpenActivity(typeof(DepartmentsActivity)));
                }
                else if (_context.Resources.GetString(Resource.String.healthy_departments) == dept.Key)
                {
                    SetClickAction(viewHolder.TitleLabel, () => OpenActivity(typeof(HealthyDepartmentsActivity)));
                    SetClickAction(viewHolder.CountLbl, () => OpenActivity(typeof(HealthyDepartmentsActivity)));
                }
                else
                {
                    // The lambdas capture this bind's dept and searchType, so a recycled row opens
                    // the section it currently shows.
                    SetClickAction(viewHolder.TitleLabel, () => OpenMenu(dept.Key, searchType));
                    SetClickAction(viewHolder.CountLbl, () => OpenMenu(dept.Key, searchType));
                }

                // A new item adapter and layout manager are created on every bind, so a recycled
                // row's nested list shows this section's items.
                var itemAdapter = new DynamicDepartmentMenuItemAdapter(dept, _font, _versionIsBehind, _context);
                var layoutManager = new LinearLayoutManager(_context, LinearLayoutManager.Horizontal, false);
                viewHolder.ItemContainer.SetLayoutManager(layoutManager);
                viewHolder.ItemContainer.SetAdapter(itemAdapter);
            }
            catch (Exception ex)
            {
                // Binding errors are reported to App Center and swallowed, so one bad section does
                // not crash the list.
                Crashes.TrackError(ex);
            }

        }

        /// <summary>
        /// Views are reused across binds, so subscribing on each bind would stack handlers and run
        /// old actions too. Instead, the first call for a view adds one handler that looks up the
        /// dictionary at click time, and later calls only replace the stored action. Example: a row
        /// bound to section A and then to section B has one handler, and it runs B's action.
        /// </summary>
        private void SetClickAction(View view, Action action)
        {
            if (!_clickActions.ContainsKey(view))
            {
                view.Click += delegate { _clickActions[view](); };
            }
            _clickActions[view] = action;
        }

        private void OpenActivity(Type activityType)
        {
            try
            {
                _context.StartLoading();
                Helper.LastSelectedGroup = null;
                var intent = new Intent(_context, activityType);
                _context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private void OpenMenu(string departmentName, SearchType searchType)
        {
            try
            {
                // An out-of-date version shows the update message as an error toast; the method
                // then carries on and opens the menu.
                if (_versionIsBehind)
                {
                    _context.Toast(_context.Resources.GetString(Resource.String.update_available_message), ToastType.Error);
                }

                // Records which business and section was tapped through DataServices before
                // navigating.
                var properties = new Dictionary<string, string>();
                properties.Add("BusinessId", Helper.LastSelectedBusiness.Id);
                properties.Add("BusinessName", Helper.LastSelectedBusiness.Name);
                properties.Add("DepartmentName", departmentName);
                DataServices.RegisterInteraction(InteractionType.DynamicDepartmentClicked, properties, null);

                var intent = new Intent(_context, typeof(MenuActivity));
                // MenuActivity receives the search as JSON under the "menuSearch" key, holding
                // only the business id and the resolved SearchType. The section name goes along in
                // lower case as "title".
                intent.PutExtra("menuSearch", JsonConvert.SerializeObject(new MenuSearch
                {
                    BusinessId = Helper.LastSelectedBusiness.Id,
                    SearchType = searchType
                }));
                intent.PutExtra("title", departmentName.ToLower());
                _context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                // Failures in logging or navigation are reported and swallowed, so a failed tap
                // shows nothing beyond any toast already displayed.
                Crashes.TrackError(ex);
            }
        }

        public override int ItemCount
        {
            // Gives zero rows when the collection has been set to null.
            get { return _superSections?.Count ?? 0; }
        }
    }
}
