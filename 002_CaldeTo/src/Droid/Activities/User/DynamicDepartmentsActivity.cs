/*
 * Builds a screen that sorts the selected business's active menu into department sections and
 * shows them as a vertical list, with a horizontal strip of tags that repeat the section names in
 * the same order. OnCreate checks the app version, inflates the layout and wires the search bar,
 * its suggestions and the bottom-bar behaviour. On the first OnResume, Load runs on a background
 * task to normalize the menu items and fill one collection per department; the UI thread then
 * turns the non-empty collections into sections and attaches the adapters. EnterSection maps a
 * chosen section's title back to a SearchType and opens the matching screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.CursorAdapter.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Version.Plugin;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Reads its data from the static Helper state (LastSelectedBusiness, the signed-in service),
    /// so a business must be selected before this activity starts.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class DynamicDepartmentsActivity : SyvatorActivity
    {
        RecyclerView TagsRecycler;
        RecyclerView.LayoutManager TagsRecyclerLayoutManager;

        /// <summary>
        /// Starts with an empty tag collection in OnCreate and is filled with the section titles
        /// once the first load finishes.
        /// </summary>
        DynamicDepartmentTagAdapter TagsAdapter;

        RecyclerView DepartmentsRecycler;

        RecyclerView.LayoutManager DepartmentsRecyclerLayoutManager;
        /// <summary>
        /// Created on the UI thread after the first load and given SuperSections, so it stays null
        /// until that load completes.
        /// </summary>
        DynamicDepartmentAdapter DepartmentAdapter;

        SearchView _searchBar;
        /// <summary>
        /// Set in OnCreate when the store's Android version is newer than the installed one. It is
        /// passed to the department adapter and checked again in EnterSection.
        /// </summary>
        bool _versionIsBehind;

        /// <summary>
        /// Used by ScrollToSection to turn a row's on-screen position into a scroll offset.
        /// </summary>
        LockableScrollView Scroll;

        SimpleCursorAdapter suggestionAdapter;
        /// <summary>
        /// Parallel to the rows of the cursor in suggestionAdapter: row i of the cursor holds the
        /// text at index i, so a suggestion's click position indexes this list directly.
        /// </summary>
        List<SearchSuggestionItem> suggestionList;

        /// <summary>
        /// Holds the sections shown in the department list, keyed by their display title. The
        /// titles are matched again in EnterSection, so they double as the section's identity.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>> SuperSections = new System.Collections.ObjectModel.ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>>();
        /// <summary>
        /// One bucket per department, filled by Load from the flags of each menu item and the
        /// switches of the first location.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<MenuItem> recentlyAdded = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> recentlyBought = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> favorites = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> wishlist = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> sponsored = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> promoItems = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> madeLocally = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> isHealthy = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        /// <summary>
        /// Gets every item that gets through normalization without an exception, regardless of any
        /// department switch.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<MenuItem> allItems = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> syvatorCatalog = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> customProperty01 = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> customProperty02 = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> customProperty03 = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> customProperty04 = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> customProperty05 = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
        System.Collections.ObjectModel.ObservableCollection<MenuItem> customProperty06 = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();

        /// <summary>
        /// Stays true until the first OnResume, so the menu is loaded and the sections are built
        /// only once per activity instance.
        /// </summary>
        bool Initial = true;

        /// <summary>
        /// Sets the top and bottom bar options before OnCreate runs.
        /// </summary>
        public DynamicDepartmentsActivity()
        {
            try
            {
                ShowBackButton = true;
                ShowTopBar = true;
                ShowProfile = false;
                ShowBottomBar = true;
                // Throws when no business is selected (LastSelectedBusiness is null); the catch
                // below then ends the activity.
                BarTitleString = Helper.LastSelectedBusiness.ShortName;
            }
            catch (Exception)
            {
                // Ends the activity rather than showing a screen with no business behind it.
                Finish();
            }
        }
        
        /// <summary>
        /// Any exception thrown in this block is reported to crash tracking and skips every step
        /// after the failing one, including the layout and search bar setup.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // The version check runs only for a signed-in user, because the expected version
                // comes from that user's service state.
                if (Helper._fenvolixService.IsAuthenticated)
                {
                    var currentAppVersion = CrossVersion.Current.Version;

                    // Both version strings must have at least four dot-separated integer parts; a
                    // shorter or non-numeric string throws here and drops into the outer catch.
                    var vStore = Convert.ToInt32(currentAppVersion.Split('.')[0]);
                    var ctStore = Convert.ToInt32(currentAppVersion.Split('.')[1]);
                    var cetStore = Convert.ToInt32(currentAppVersion.Split('.')[2]);
                    var ctStoreREV = Convert.ToInt32(currentAppVersion.Split('.')[3]);

                    // The expected version kept in the service's current state is compared part by
                    // part against the installed one.
                    var currentAppVersionDB = Helper._fenvolixService.CurrentState.CurrentAndroidVersion;

                    var vDB = Convert.ToInt32(currentAppVersionDB.Split('.')[0]);
                    var ctDB = Convert.ToInt32(currentAppVersionDB.Split('.')[1]);
                    var cetDB = Convert.ToInt32(currentAppVersionDB.Split('.')[2]);
                    var ctDBREV = Convert.ToInt32(currentAppVersionDB.Split('.')[3]);

                    if (vDB > vStore)
                    {
                        _versionIsBehind = true;
                    }
                    else if (ctDB > ctStore && vDB == vStore)
                    {
                        _versionIsBehind = true;
                    }
                    else if (cetDB > cetStore && vDB == vStore && ctDB == ctStore)
                    {
                        _versionIsBehind = true;
                    }
                    else if (ctDBREV > ctStoreREV && cetDB == cetStore && vDB == vStore && ctDB == ctStore)
                    {
                        _versionIsBehind = true;
                    }
                }

                // The inflated layout is added into the base activity's ContentView, so the
                // FindViewById calls below find views inside it.
                var el = LayoutInflater.Inflate(Resource.Layout.ActivityDynamicDepartment, null, false);
                ContentView.AddView(el);


                this.DepartmentsRecycler = FindViewById<RecyclerView>(Resource.Id.rvDynamicMain);
                Scroll = FindViewById<LockableScrollView>(Resource.Id.scroll);
                try
                {
                    // Runs on each scroll change. It shows the bottom bar when neither check finds
                    // room to scroll, hides it when the list can no longer scroll down, and shows
                    // it in every other case.
                    DepartmentsRecycler.ViewTreeObserver.ScrollChanged += (sender, e) =>
                    {
                        // scroll view is scrolling  
                        if (!DepartmentsRecycler.CanScrollVertically(1) && !DepartmentsRecycler.CanScrollVertically(0))
                        {
                            ShowBottomBarView();
                        }
                        else if (!DepartmentsRecycler.CanScrollVertically(1))
                        {
                            HideBottomBarView();
                        }
                        else
                        {
                            ShowBottomBarView();
                        }
                    };
                }
                catch (Exception)
                {
                    try
                    {
                        DepartmentsRecycler.ViewTreeObserver.ScrollChanged += (sender, e) =>
                        {
                            // scroll view is scrolling  
                            if (!DepartmentsRecycler.CanScrollVertically(1) && !DepartmentsRecycler.CanScrollVertically(0))
                            {
                                ShowBottomBarView();
                            }
                            else if (!DepartmentsRecycler.CanScrollVertically(1))
                            {
                                HideBottomBarView();
                            }
                            else
                            {
                                ShowBottomBarView();
                            }
                        };
                    }
                    catch (Exception)
                    {
                    }
                }

                // Submitting text opens the menu screen with a text search. Picking a suggestion
                // fills in the query and submits it through the same path.
                this._searchBar = FindViewById<SearchView>(Resource.Id.searchBar);
                _searchBar.QueryHint = Resources.GetString(Resource.String.search);
                // Builds a MenuSearch for the selected business with SearchType.Text and passes it
                // as JSON. An empty title and the raw query text go as separate extras.
                _searchBar.QueryTextSubmit += delegate
                {
                    _searchBar.ClearFocus();

                    var intent = new Intent(this, typeof(MenuActivity));
                    intent.PutExtra("menuSearch", JsonConvert.SerializeObject(new MenuSearch { BusinessId = Helper.LastSelectedBusiness.Id, SearchType = SearchType.Text }));
                    intent.PutExtra("title", "");
                    // The query is read into the intent before the next line clears it, so the
                    // screen that opens still gets the user's text.
                    intent.PutExtra("search", _searchBar.Query);

                    // Passing false clears the box without raising QueryTextSubmit again.
                    _searchBar.SetQuery("", false);

                    StartActivity(intent);
                };
                // Keeps the search field expanded, and the ClearFocus calls stop it from taking
                // focus and raising the keyboard when the screen opens.
                _searchBar.SetIconifiedByDefault(false);
                _searchBar.ClearFocus();
                // Starts with no cursor and maps the suggest_text_1 column onto the text view of
                // the stock one-line list item.
                suggestionAdapter = new SimpleCursorAdapter(this, Android.Resource.Layout.SimpleListItem1, null, new string[] { "suggest_text_1" }, new int[] { Android.Resource.Id.Text1 }, 0);
                // Reads the text at the clicked position from suggestionList, which lines up with
                // the cursor rows built from the same suggestions.
                _searchBar.SuggestionClick += delegate (object sender, SearchView.SuggestionClickEventArgs e) {
                    var item = suggestionList[(e.Position)];
                    // Passing true submits the query, so a click goes straight through the
                    // QueryTextSubmit handler above.
                    _searchBar.SetQuery(item.SuggestionText, true);
                };
                // Suggestions are fetched only when the profile has ShowBetaFeatures set;
                // otherwise typing leaves the adapter's cursor unchanged.
                _searchBar.QueryTextChange += async (sender, e) => {
                    if (Helper._fenvolixService.CurrentState.Profile.ShowBetaFeatures)
                    {
                        // A cursor adapter needs an "_id" column. suggest_text_1 is the column the
                        // adapter displays, and suggest_intent_data carries the same text.
                        MatrixCursor cursor = new MatrixCursor(new string[] { "_id", "suggest_text_1", "suggest_intent_data" });

                        // A blank or whitespace-only query skips the lookup, so an empty cursor is
                        // swapped in and any shown suggestions are cleared.
                        if (_searchBar.Query.Trim().Length > 0)
                        {
                            suggestionList = new List<SearchSuggestionItem>();
                            // The trimmed query is upper-cased before the lookup, so "milk " and
                            // "MILK" ask for the same suggestions.
                            var suggestions = await General.GetSearchSuggestions(_searchBar.Query.Trim().ToUpper(), Helper.LastSelectedBusiness.Id, new MenuSearch { });


                            foreach (var s in suggestions)
                            {
                                suggestionList.Add(new SearchSuggestionItem { SuggestionText = s });
                            }


                            // The row id is the list index as a string, so a list of three
                            // suggestions gets ids "0", "1" and "2".
                            for (int i = 0; i < suggestionList.Count; i++)
                            {
                                Java.Lang.Object[] row = { new Java.Lang.String("" + i), new Java.Lang.String(suggestionList[i].SuggestionText), new Java.Lang.String(suggestionList[i].SuggestionText) };

                                cursor.AddRow(row);
                            }
                        }
                        // The new cursor replaces the one currently shown by the search bar's
                        // dropdown.
                        suggestionAdapter.SwapCursor(cursor);
                        suggestionAdapter.NotifyDataSetChanged();
                    }


                };
                _searchBar.SuggestionsAdapter = suggestionAdapter;
                // Starts empty so a suggestion click before any lookup has a list to read from.
                suggestionList = new List<SearchSuggestionItem>();
                _searchBar.Focusable = true;
                _searchBar.ClearFocus();
                this.TagsRecycler = FindViewById<RecyclerView>(Resource.Id.recyclerViewTags);

                // The strip starts empty here. OnResume adds the section titles once they exist.
                TagsAdapter = new DynamicDepartmentTagAdapter(new System.Collections.ObjectModel.ObservableCollection<string>(), this);
                this.TagsRecycler.SetAdapter(TagsAdapter);
                // Lays the tags out in one horizontal row, left to right.
                this.TagsRecyclerLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false);
                this.TagsRecycler.SetLayoutManager(this.TagsRecyclerLayoutManager);
            }
            catch (Exception exp)
            {
                // Errors in setup are reported to crash tracking instead of stopping the app.
                Crashes.TrackError(exp);
            }
        }

        /// <summary>
        /// Runs on a background task from OnResume. It fixes missing fields on each active menu
        /// item in place, sorts the items into the department collections and then orders the promo
        /// and recently-bought lists.
        /// </summary>
        void Load()
        {
            try
            {
                // Only recentlyBought and favorites are replaced with new collections here; the
                // other buckets keep what they already hold.
                recentlyBought = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();
                favorites = new System.Collections.ObjectModel.ObservableCollection<MenuItem>();



                // Items assigned on or after this UTC time, one month back, count as recently
                // added.
                var lastMonthDate = DateTime.UtcNow.AddMonths(-1);

                // Each item is handled in its own try block, so an exception on one item is
                // reported and that item is skipped while the loop goes on. The skipped item then
                // does not reach allItems either.
                foreach(var item in Helper.LastSelectedBusiness.ActiveMenu.Items)
				{
					try
					{
                        // An empty image or thumbnail value is replaced with the shared
                        // placeholder basket image address.
                        if (string.IsNullOrEmpty(item.ImageUrl))
                        {
                            item.ImageUrl = "https://storage.example/sharedassets/basket_light_gray.png";
                        }
                        if (string.IsNullOrEmpty(item.ImageThumbnail))
                        {
                            item.ImageThumbnail = "https://storage.example/sharedassets/basket_light_gray.png";
                        }

                        // A bare file name for the placeholder is not a full address, so it is
                        // replaced with the full one.
                        if (item.ImageUrl == "basket_light_gray.png")
                        {
                            item.ImageUrl = "https://storage.example/sharedassets/basket_light_gray.png";
                        }
                        if (item.ImageThumbnail == "basket_light_gray.png")
                        {
                            item.ImageThumbnail = "https://storage.example/sharedassets/basket_light_gray.png";
                        }

                        // A value that System.Uri cannot parse as an absolute URI throws here and
                        // is replaced with the placeholder address.
                        try
                        {
                            var uri = new Uri(item.ImageUrl);
                        }
                        catch (Exception)
                        {
                            item.ImageUrl = "https://storage.example/sharedassets/basket_light_gray.png";
                        }

                        try
                        {
                            var uri = new Uri(item.ImageThumbnail);
                        }
                        catch (Exception)
                        {
                            item.ImageThumbnail = "https://storage.example/sharedassets/basket_light_gray.png";
                        }

                        // Null text fields become empty strings, so later code can use these
                        // values without null checks.
                        if (string.IsNullOrEmpty(item.Name))
                        {
                            item.Name = "";
                        }

                        if (string.IsNullOrEmpty(item.SectionName))
                        {
                            item.SectionName = "";
                        }

                        if (string.IsNullOrEmpty(item.Description))
                        {
                            item.Description = "";
                        }

                        if (string.IsNullOrEmpty(item.Brand))
                        {
                            item.Brand = "";
                        }

                        // Gives every item at least one pricing entry. A null or empty list gets a
                        // single entry with an empty description and a price of -1.
                        if (item.ItemPricings == null)
                        {
                            item.ItemPricings = new List<MenuItem.ItemPricing> { new MenuItem.ItemPricing { Description = "", Price = -1} };
                        }
                        else if (item.ItemPricings.Count() == 0)
                        {
                            item.ItemPricings.Add(new MenuItem.ItemPricing { Description = "", Price = -1 });
                        }

                        if (string.IsNullOrEmpty(item.SuperSectionName))
                        {
                            item.SuperSectionName = "";
                        }

                        // Recently added needs the location's switch to be on and an AssignedAt
                        // date no older than lastMonthDate; items with no assignment date never
                        // qualify.
                        if (Helper.LastSelectedBusiness.Locations[0].ShowRecentlyAddedDepartment)
                        {
                            if (item.AssignedAt.HasValue)
                            {
                                if (item.AssignedAt.Value >= lastMonthDate)
                                {
                                    recentlyAdded.Add(item);
                                }
                            }
                        }

                        // An item counts as recently bought if it has a last purchase time or a
                        // positive purchase count.
                        if (item.LastPurchasedDateTime.HasValue || item.PurchaseCount > 0)
                        {
                            recentlyBought.Add(item);
                        }
                        if (item.IsFavorite)
                        {
                            favorites.Add(item);
                        }
                        if (item.IsHealthy && Helper.LastSelectedBusiness.Locations[0].ShowHealthyDepartment)
                        {
                            isHealthy.Add(item);
                        }
                        if (item.IsWishList)
                        {
                            wishlist.Add(item);
                        }
                        if (item.IsSponsored && Helper.LastSelectedBusiness.Locations[0].ShowSponsoredDepartment)
                        {
                            sponsored.Add(item);
                        }
                        // A promo counts when the offers switch is on and the current local time
                        // falls within the item's promo start and end, both converted with
                        // ToAstTime. Both bounds are inclusive.
                        if (Helper.LastSelectedBusiness.Locations[0].ShowOffersDepartment &&
                            item.PromoStartDate.ToAstTime() <= DateTime.Now &&
                            item.PromoEndDate.ToAstTime() >= DateTime.Now)
                        {
                            promoItems.Add(item);
                        }
                        if (Helper.LastSelectedBusiness.Locations[0].ShowMadeLocallyDepartment && item.MadeLocally)
                        {
                            madeLocally.Add(item);
                        }
                        if (Helper.LastSelectedBusiness.Locations[0].ShowSyvatorCatalogDepartment && item.SyvatorCatalog)
                        {
                            syvatorCatalog.Add(item);
                        }
                        // Each custom department needs both the location's matching switch and the
                        // item's matching boolean property.
                        if (Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment01 && item.CustomBooleanProperty01)
                        {
                            customProperty01.Add(item);
                        }
                        if (Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment02 && item.CustomBooleanProperty02)
                        {
                            customProperty02.Add(item);
                        }
                        if (Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment03 && item.CustomBooleanProperty03)
                        {
                            customProperty03.Add(item);
                        }
                        if (Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment04 && item.CustomBooleanProperty04)
                        {
                            customProperty04.Add(item);
                        }
                        if (Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment05 && item.CustomBooleanProperty05)
                        {
                            customProperty05.Add(item);
                        }
                        if (Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment06 && item.CustomBooleanProperty06)
                        {
                            customProperty06.Add(item);
                        }
                        // Reached only when every step above succeeded for this item.
                        allItems.Add(item);
                    }
                    catch (Exception exp)
					{
                        Crashes.TrackError(exp);
                    }
               
                }

                // Offers are ordered by SavingsInPercent, highest first. For example, items saving
                // 10 and 25 percent end up as 25 then 10.
                promoItems = new System.Collections.ObjectModel.ObservableCollection<MenuItem>(promoItems.OrderByDescending(m => m.SavingsInPercent));

                // Recently bought is ordered by PurchaseCount, highest first, so the most
                // purchased items lead that section.
                recentlyBought = new System.Collections.ObjectModel.ObservableCollection<MenuItem>(recentlyBought.OrderByDescending(i => i.PurchaseCount));

            }
			catch (Exception exp)
			{
                Crashes.TrackError(exp);
            }
        }

		/// <summary>
		/// Clears the search state left by other screens and, on the first resume only, loads the
		/// menu and builds the sections. Later resumes only stop the loading indicator.
		/// </summary>
		protected override void OnResume()
		{
			try
			{
                base.OnResume();
                HideSoftKeyboard();
                // Resets the search info held in DataServices when this screen comes back into
                // view.
                DataServices.SearchInfo = null;

                // Starts a suggestion lookup for an empty query and does not wait for the result.
                General.GetSearchSuggestions(String.Empty, Helper.LastSelectedBusiness.Id, null);
                // Initial is cleared before the background task starts, so a second resume while
                // loading does not start a second load.
                if (Initial)
                {
                    StartLoading();
                    Initial = false;

                    // Load runs off the UI thread. The sections and adapters are built afterwards
                    // on the UI thread, because they touch views and resources.
                    Task.Run(() =>
                    {
                        try
                        {
                            Load();

                            // The suggestion refresh here uses whatever text the search bar holds
                            // when loading ends. Unlike the text-change handler, it does not check
                            // ShowBetaFeatures.
                            RunOnUiThread(async () =>
                            {
                                try
                                {
                                    MatrixCursor cursor = new MatrixCursor(new string[] { "_id", "suggest_text_1", "suggest_intent_data" });
                                    suggestionList = new List<SearchSuggestionItem>();


                                    var suggestions = await General.GetSearchSuggestions(_searchBar.Query.Trim().ToUpper(), Helper.LastSelectedBusiness.Id, new MenuSearch { });


                                    foreach (var s in suggestions)
                                    {
                                        suggestionList.Add(new SearchSuggestionItem { SuggestionText = s });
                                    }


                                    for (int i = 0; i < suggestionList.Count; i++)
                                    {
                                        Java.Lang.Object[] row = { new Java.Lang.String("" + i), new Java.Lang.String(suggestionList[i].SuggestionText), new Java.Lang.String(suggestionList[i].SuggestionText) };

                                        cursor.AddRow(row);
                                    }
                                    suggestionAdapter.SwapCursor(cursor);
                                    suggestionAdapter.NotifyDataSetChanged();


                                    // Each section is inserted at index 0, so the final order is
                                    // the reverse of the code: sponsored, all items, catalog,
                                    // custom 01 to 06, offers, recently bought, wishlist,
                                    // favorites, healthy, made locally, recently added.
                                    if (recentlyAdded.Count > 0)
                                    {
                                        // The GroupBy on Id keeps the first item of each Id, so an
                                        // item added twice to one bucket shows once.
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.recentlyAdded), recentlyAdded.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }

                                    if (madeLocally.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.madeLocally), madeLocally.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (isHealthy.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.isHealthy), isHealthy.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (favorites.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.isFavorite), favorites.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (wishlist.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.your_wishlist), wishlist.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (recentlyBought.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.recentlyBought), recentlyBought.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }

                                    // The offers section is shown for a super admin, or when the
                                    // selected business's profile in globalBusinessProfiles allows
                                    // offers, or when the location's switch is on and there is at
                                    // least one promo. The first two cases add the section even
                                    // when it is empty.
                                    bool allowedByDB = false;
                                    bool allowedByDBLocation = false;
                                    allowedByDB = Helper._fenvolixService.IsAuthenticated && Helper._fenvolixService.CurrentState.Profile.Roles.Contains(UserRole.SuperAdmin.ToString());

                                    if (Helper.globalBusinessProfiles != null)
                                    {
                                        var thisLocationBusinessProfile = Helper.globalBusinessProfiles
                                                                       .FirstOrDefault(b => b.BusinessId == Helper.LastSelectedBusiness.Id);
                                        if (thisLocationBusinessProfile != null)
                                            allowedByDBLocation = allowedByDBLocation || thisLocationBusinessProfile.CanViewOffersInApp;

                                    }

                                    if (allowedByDB || allowedByDBLocation || (Helper.LastSelectedBusiness.Locations[0].ShowOffersDepartment && (promoItems != null && promoItems.Count > 0)))
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.offers), promoItems.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    // Custom sections use the location's configured names as
                                    // titles, which EnterSection compares against to pick the
                                    // custom search type.
                                    if (customProperty06.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Helper.LastSelectedBusiness.Locations[0].CustomDepartment06Name, customProperty06.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (customProperty05.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Helper.LastSelectedBusiness.Locations[0].CustomDepartment05Name, customProperty05.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (customProperty04.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Helper.LastSelectedBusiness.Locations[0].CustomDepartment04Name, customProperty04.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (customProperty03.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Helper.LastSelectedBusiness.Locations[0].CustomDepartment03Name, customProperty03.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (customProperty02.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Helper.LastSelectedBusiness.Locations[0].CustomDepartment02Name, customProperty02.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (customProperty01.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Helper.LastSelectedBusiness.Locations[0].CustomDepartment01Name, customProperty01.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (syvatorCatalog.Count > 0)
                                    {


                                        // Uses the location's catalog name when one is set and the
                                        // string resource otherwise. EnterSection accepts either
                                        // key, so both must keep mapping to SyvatorCatalog.
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(!string.IsNullOrEmpty(Helper.LastSelectedBusiness.Locations[0].SyvatorCatalogName) ? Helper.LastSelectedBusiness.Locations[0].SyvatorCatalogName : Resources.GetString(Resource.String.toggle_syvator_catalog), syvatorCatalog.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    // All items comes straight after sponsored, so it is the
                                    // second section whenever sponsored has items and the first
                                    // otherwise.
                                    if (allItems.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.allItems), allItems.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }
                                    if (sponsored.Count > 0)
                                    {
                                        SuperSections.Insert(0, new MenuViewViewModel.Grouping<string, MenuItem>(Resources.GetString(Resource.String.sponsored), sponsored.GroupBy(item => item.Id).Select(grp => grp.First()).ToList()));
                                    }

                                    // PreventLeave is held true while the department adapter and
                                    // layout manager are attached, and set back to false
                                    // afterwards.
                                    PreventLeave = true;
                                    // The adapter gets the live SuperSections collection, the
                                    // FontAwesome typeface loaded from the app's assets, and the
                                    // version flag.
                                    DepartmentAdapter = new DynamicDepartmentAdapter(SuperSections, Typeface.CreateFromAsset(Application.Assets, "FontAwesome.otf"), _versionIsBehind, this);
                                    DepartmentsRecycler.SetAdapter(DepartmentAdapter);

                                    // Titles are copied in SuperSections order, so the tag at
                                    // index i matches the section at adapter position i.
                                    var list = SuperSections.Select(g => g.Key).ToList();

                                    foreach (var item in list)
									{
                                        TagsAdapter.Tags.Add(item);
                                    }
                                    TagsAdapter.NotifyDataSetChanged();
                                    // The department list gets its vertical layout manager here;
                                    // ScrollToSection depends on it for finding rows.
                                    DepartmentsRecyclerLayoutManager = new LinearLayoutManager(this);
                                    DepartmentsRecycler.SetLayoutManager(DepartmentsRecyclerLayoutManager);
                                    PreventLeave = false;
                                    DepartmentAdapter.NotifyDataSetChanged();
                                    // Waits one second before stopping the loading indicator on
                                    // the UI thread, while the list lays out its rows.
                                    System.Threading.Tasks.Task.Run(async () =>
                                    {
                                        await System.Threading.Tasks.Task.Delay(1000);
                                        RunOnUiThread(() =>
                                        {
                                            StopLoading();
                                        });
                                    });
                                }
                                catch (Exception exp)
                                {
                                    Crashes.TrackError(exp);
                                }
                            });
                        }
                        catch (Exception exp)
                        {
                            Crashes.TrackError(exp);
                        }
                    });


                }
                else
                {
                    // On later resumes, such as after EnterSection has called StartLoading and
                    // opened another screen, this stops that loading indicator.
                    try
                    {
                        StopLoading();
                    }
                    catch (Exception exp)
                    {
                        Crashes.TrackError(exp);
                    }
                }
                HideSoftKeyboard();
            }
            catch (Exception exp)
            {
                Crashes.TrackError(exp);
            }
        }

        /// <summary>
        /// Scrolls the outer LockableScrollView so that the section at the given adapter position
        /// lines up with the top of the scroll view.
        /// </summary>
        public void ScrollToSection(int pos)
        {
            int[] location = new int[2];
            int[] scrollLocation = new int[2];
            // The adapter position is resolved through the layout manager. A position with no
            // attached view is handed to the list itself to bring into view.
            var child = DepartmentsRecyclerLayoutManager?.FindViewByPosition(pos);
            if (child == null)
            {
                DepartmentsRecycler.ScrollToPosition(pos);
                return;
            }
            // Example: a row at window y 900, the scroll view at window y 200 and a current
            // ScrollY of 100 give a target ScrollY of 100 + 900 − 200 = 800.
            child.GetLocationInWindow(location);
            Scroll.GetLocationInWindow(scrollLocation);
            Scroll.ScrollTo(Scroll.ScrollX, Scroll.ScrollY + location[1] - scrollLocation[1]);
        }
        /// <summary>
        /// Maps a section's title to a SearchType by comparing it with localized strings and the
        /// location's custom names. The first match wins and unmatched titles keep SearchType.Text.
        /// The title then decides which screen to open.
        /// </summary>
        public void EnterSection(int pos)
        {
            var section = DepartmentAdapter._superSections.ElementAt(pos);
            var searchType = SearchType.Text;
            // Titles are compared with the current language's strings, so sections built under one
            // locale only match while the same locale is active.
            if (Resources.GetString(Resource.String.recentlyAdded) == section.Key)
            {
                searchType = SearchType.recentlyadded;
            }
            else if (Resources.GetString(Resource.String.isFavorite) == section.Key)
            {
                searchType = SearchType.favorites;
            }
            else if (Resources.GetString(Resource.String.your_wishlist) == section.Key)
            {
                searchType = SearchType.wishlist;
            }
            else if (Resources.GetString(Resource.String.recentlyBought) == section.Key)
            {
                searchType = SearchType.RecentlyBought;
            }
            else if (Resources.GetString(Resource.String.offers) == section.Key)
            {
                searchType = SearchType.offers;
            }
            else if (Resources.GetString(Resource.String.sponsored) == section.Key)
            {
                searchType = SearchType.sponsored;
            }
            else if (Resources.GetString(Resource.String.madeLocally) == section.Key)
            {
                searchType = SearchType.madeLocally;
            }
            else if (Resources.GetString(Resource.String.toggle_syvator_catalog) == section.Key || Helper.LastSelectedBusiness.Locations[0].SyvatorCatalogName == section.Key)
            {
                searchType = SearchType.SyvatorCatalog;
            }
            else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment01Name == section.Key)
            {
                // If a custom department shares its name with a built-in title checked above, the
                // earlier branch decides the search type.
                searchType = SearchType.customDepartment01;
            }
            else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment02Name == section.Key)
            {
                searchType = SearchType.customDepartment02;
            }
            else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment03Name == section.Key)
            {
                searchType = SearchType.customDepartment03;
            }
            else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment04Name == section.Key)
            {
                searchType = SearchType.customDepartment04;
            }
            else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment05Name == section.Key)
            {
                searchType = SearchType.customDepartment05;
            }
            else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment06Name == section.Key)
            {
                searchType = SearchType.customDepartment06;
            }
            else if (Resources.GetString(Resource.String.dietary) == section.Key)
            {
                searchType = SearchType.Dietary;
            }
            else if (Resources.GetString(Resource.String.allergy) == section.Key)
            {
                searchType = SearchType.Allergies;
            }
            else if (Resources.GetString(Resource.String.vegetarian) == section.Key)
            {
                searchType = SearchType.Vegetarian;
            }
            else if (Resources.GetString(Resource.String.gluten) == section.Key)
            {
                searchType = SearchType.GlutenFree;
            }
            else if (Resources.GetString(Resource.String.vedan) == section.Key)
            {
                searchType = SearchType.Vegan;
            }
            else if (Resources.GetString(Resource.String.eggs) == section.Key)
            {
                searchType = SearchType.Eggs;
            }
            else if (Resources.GetString(Resource.String.sugar) == section.Key)
            {
                searchType = SearchType.SugarFree;
            }
            else if (Resources.GetString(Resource.String.spice) == section.Key)
            {
                searchType = SearchType.Spice;
            }
            else if (Resources.GetString(Resource.String.organic) == section.Key)
            {
                searchType = SearchType.Organic;
            }
            else if (Resources.GetString(Resource.String.kosher) == section.Key)
            {
                searchType = SearchType.Kosher;
            }
            else if (Resources.GetString(Resource.String.lowSodium) == section.Key)
            {
                searchType = SearchType.LowSodium;
            }

            // All items and healthy open their own department screens. Every other section opens
            // the menu screen filtered by the search type chosen above.
            if (Resources.GetString(Resource.String.allItems) == section.Key)
            {
                try
                {
                    StartLoading();
                    // LastSelectedGroup is cleared before the department screen opens.
                    Helper.LastSelectedGroup = null;
                    var intent = new Intent(this, typeof(DepartmentsActivity));
                    StartActivity(intent);
                }
                catch (Exception exp)
                {
                    Crashes.TrackError(exp);
                }
            }
            else if (Resources.GetString(Resource.String.isHealthy) == section.Key)
            {
                try
                {
                    // Starts the loading indicator; OnResume stops it when the user comes back
                    // here.
                    StartLoading();
                    Helper.LastSelectedGroup = null;
                    var intent = new Intent(this, typeof(HealthyDepartmentsActivity));
                    StartActivity(intent);
                }
                catch (Exception exp)
                {
                    Crashes.TrackError(exp);
                }
            }
            else
            {
                try
                {
                    // An outdated app shows an error toast, but navigation still goes on below.
                    if (_versionIsBehind)
                    {
                        var mView = LayoutInflater.Inflate(Resource.Layout.update_modal, null);
                        Toast(Resources.GetString(Resource.String.new_version_available_to_update), ToastType.Error);
                    }

                    // Records which department was opened, with the business id and name, through
                    // DataServices.
                    var interactionType = InteractionType.DynamicDepartmentClicked;

                    var dictionary = new Dictionary<string, string>();
                    dictionary.Add("BusinessId", Helper.LastSelectedBusiness.Id);
                    dictionary.Add("BusinessName", Helper.LastSelectedBusiness.Name);
                    dictionary.Add("DepartmentName", section.Key);

                    DataServices.RegisterInteraction(interactionType, dictionary);


                    var intent = new Intent(this, typeof(MenuActivity));
                    intent.PutExtra("menuSearch", JsonConvert.SerializeObject(new MenuSearch { BusinessId = Helper.LastSelectedBusiness.Id, SearchType = searchType }));
                    // The section title, lower-cased, becomes the menu screen's title, while the
                    // search type in the serialized MenuSearch decides the filter.
                    intent.PutExtra("title", section.Key.ToLower());
                    StartActivity(intent);
                }
				catch (Exception exp)
				{
                    Crashes.TrackError(exp);
                }
              
            }
        }
    }
}
