/*
 * Shows a searchable, sortable two-column grid of menu items for the last selected business and
 * adds more pages of items as the user scrolls to the bottom. OnCreate reads optional search
 * settings, a preloaded item list, a query and a title from the intent. It then wires up the
 * search bar, the sort options and the scroll handler, and either shows the passed items or runs a
 * first Search. Search and LoadMore share the _search object, whose page, sort, search string and
 * LoadMore flag shape each request. Both methods set _loadingItems, and TryLoad starts nothing
 * while that flag is set. Requests ask for 26 items, and only a full page of 26 lets scrolling
 * fetch the next page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AndroidX.CardView.Widget;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Views.Animations;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Threading;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;
using AndroidX.CursorAdapter.Widget;
using Cursor = Android.Database.ICursor;
using MatrixCursor = Android.Database.MatrixCursor;
using MergeCursor = Android.Database.MergeCursor;
using SearchView = AndroidX.AppCompat.Widget.SearchView;
using Android.Database;
using static CaldeTo.Droid.Helpers.General;

namespace CaldeTo.Droid.Activities.User {
	[Activity (Label = "Syvator ToGo")]			
	public class MenuActivity : SyvatorActivity
	{

		/// <summary>
		/// Scroll container whose ReachedTop and ReachedBottom flags drive showing the bottom bar
		/// and paging. It is only looked up when _search is non-null.
		/// </summary>
		private LockableScrollView ItemsScroll;
		private RecyclerView ItemsRecycler;
		private global::AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager ItemsRecyclerLayoutManager;
		private ItemsAdapter ItemsAdapter;
		private MenuSearch _search;
		private Typeface _font;
		private SearchView _searchBar;
		/// <summary>
		/// Busy flag. Search and LoadMore set it, and it is cleared 1.5 seconds after they finish
		/// or immediately when they fail. TryLoad does nothing while it is true.
		/// </summary>
		private bool _loadingItems;

		LinearLayout sortLayout;
		TextView defaultFilterCheck, brandFilterCheck, priceAscFilterCheck, priceDescFilterCheck, alphaAscFilterCheck, alphaDescFilterCheck;
		TextView sortText;

		/// <summary>
		/// Items passed in the intent. When present they are shown as they are, with no first
		/// search.
		/// </summary>
		ObservableCollection<MenuItem> _items;
		private bool hasSearched;

		/// <summary>
		/// BarTitleString reads Helper.LastSelectedBusiness when the activity is constructed, so a
		/// business must already be selected.
		/// </summary>
		public MenuActivity()
		{
			ShowBackButton = true;
			ShowTopBar = true;
			ShowProfile = false;
			BarTitleString = Helper.LastSelectedBusiness.ShortName;
			ShowBottomBar = true;
		}

		/// <summary>
		/// Hides the keyboard both before and after the resume work. The try block swallows any
		/// failure, so the second call still runs.
		/// </summary>
		protected override void OnResume()
		{
			HideSoftKeyboard();
			try
			{
				base.OnResume();
				ItemsRecycler.RequestFocusFromTouch();
				// Clears the shared search info and requests suggestions for an empty query with
				// the current _search before the user types.
				DataServices.SearchInfo = null;

				General.GetSearchSuggestions("", Core.Helpers.Helper.LastSelectedBusiness.Id, _search);
				
			}
			catch (Exception) { }
			HideSoftKeyboard();
		}

		protected override async void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);
				// The intent may carry four extras: "search" (an initial query), "menuSearch"
				// (serialized MenuSearch settings), "Items" (serialized items) and "title" (text
				// used in the search hint).
				var searchQuery = Intent.GetStringExtra("search");

				var jsonData = Intent.GetStringExtra("menuSearch");
				if (!string.IsNullOrEmpty(jsonData))
				{
					_search = JsonConvert.DeserializeObject<MenuSearch>(jsonData);
					// Passed settings keep their filters but take the stored sort order. Without
					// them, a new MenuSearch is scoped to the selected business.
					_search.Sort = Helper.PreferredMenuItemOrder;
				}
				else
				{
					_search = new MenuSearch()
					{
						BusinessId = Helper.LastSelectedBusiness.Id
					};
				}

				var items = Intent.GetStringExtra("Items");
				if (!string.IsNullOrEmpty(items))
				{
					_items = JsonConvert.DeserializeObject<ObservableCollection<MenuItem>>(items);
				}

				var title = Intent.GetStringExtra("title");
				
				View contentView = LayoutInflater.Inflate(Resource.Layout.MenuView, null, false);

				ContentView.AddView(contentView);

				millisecondsLabel = FindViewById<TextView>(Resource.Id.millisecondsLabel);

				sortText = FindViewById<TextView>(Resource.Id.sortText);

				// The preferred order is reset to Default here, so the label checks below pick the
				// default text on creation.
				Core.Helpers.Helper.PreferredMenuItemOrder = SortType.Default;

				sortText.Visibility = ViewStates.Gone;

				sortText.Typeface = FontAwesomeFont;
				if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.Default)
				{
					sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_Default);
				}
				if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.Brand)
				{
					sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_Brand);
				}

				if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.AlphaAsc)
				{
					sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_ItemTitle) + FontAwesome.FASortAlphaAsc;
				}
				if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.AlphaDesc)
				{
					sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_ItemTitle) + FontAwesome.FASortAlphaDesc;
				}
				if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.PriceAsc)
				{
					sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_ItemPrice) + FontAwesome.FASortNumericAsc;
				}
				if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.PriceDesc)
				{
					sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_ItemPrice) + FontAwesome.FASortNumericDesc;
				}

				TextView sortButton = FindViewById<TextView>(Resource.Id.sortButton);
				_searchBar = FindViewById<SearchView>(Resource.Id.itemSearch);

				try
				{
					SearchView.SearchAutoComplete autoCompleteTextView = _searchBar.FindViewById<SearchView.SearchAutoComplete>(Resource.Id.search_src_text);
					autoCompleteTextView.Threshold = 0; // will start working from first character
				}
				catch (Exception)
				{
				}

				SimpleCursorAdapter suggestionAdapter = new SimpleCursorAdapter(this, Android.Resource.Layout.SimpleListItem1, null, new string[] { "suggest_text_1" }, new int[] { Android.Resource.Id.Text1 }, 0);
				_searchBar.SuggestionsAdapter = suggestionAdapter;

				List<SearchSuggestionItem> suggestionList = new List<SearchSuggestionItem>();

				if (_search == null)
				{
					_searchBar.Visibility = ViewStates.Gone;
				}

				var isNewVersion = false;

				if (Helper._fenvolixService.IsAuthenticated)
				{
					var appVersionString = global::Version.Plugin.CrossVersion.Current.Version;
					var appVersionArray = appVersionString.Split('.');

					var appMajorVersion = Convert.ToInt32(appVersionArray[0]);
					var appMinorVersion = Convert.ToInt32(appVersionArray[1]);
					var appBuildVersion = Convert.ToInt32(appVersionArray[2]);
					var appRevisionVersion = Convert.ToInt32(appVersionArray[3]);


					var versionString = Helper._fenvolixService.CurrentState.CurrentAndroidVersion;
					var versionArray = versionString.Split('.');

					var majorVersion = Convert.ToInt32(versionArray[0]);
					var minorVersion = Convert.ToInt32(versionArray[1]);
					var buildVersion = Convert.ToInt32(versionArray[2]);
					var revisionVersion = Convert.ToInt32(versionArray[3]);

					if (majorVersion > appMajorVersion)
					{
						isNewVersion = true;
					}
					else if (minorVersion > appMinorVersion && majorVersion == appMajorVersion)
					{
						isNewVersion = true;
					}
					else if (buildVersion > appBuildVersion && majorVersion == appMajorVersion && minorVersion == appMinorVersion)
					{
						isNewVersion = true;
					}
					else if (revisionVersion > appRevisionVersion && buildVersion == appBuildVersion && majorVersion == appMajorVersion && minorVersion == appMinorVersion)
					{
						isNewVersion = true;
					}
				}
				
				ItemsRecycler = FindViewById<RecyclerView>(Resource.Id.ItemList);
				// The adapter starts with an empty collection, and Search or the intent items
				// replace it later. The version flag is handed to the adapter.
				ItemsAdapter = new ItemsAdapter(new ObservableCollection<MenuItem>(), Android.Graphics.Typeface.CreateFromAsset (Application.Assets, "FontAwesome.otf"), isNewVersion, this);
				ItemsRecycler.SetAdapter(ItemsAdapter);
				ItemsRecyclerLayoutManager = new GridLayoutManager(this, 2);
				ItemsRecycler.SetLayoutManager(ItemsRecyclerLayoutManager);
				_font = Android.Graphics.Typeface.CreateFromAsset(Application.Assets, "FontAwesome.otf");

				// The scroll handler, sort panel and search bar events are only wired when search
				// settings exist.
				if (_search != null)
				{
					ItemsScroll = FindViewById<LockableScrollView>(Resource.Id.ItemsScroller);

					try
					{
						// On every scroll, the bottom bar is shown only while the list sits at its
						// top, and TryLoad checks whether the bottom has been reached so the next
						// page can be fetched.
						ItemsScroll.ViewTreeObserver.ScrollChanged += (sender, e) =>
						{
							if (ItemsScroll.ReachedTop)
							{
								ShowBottomBarView();
							}
							else
							{
								HideBottomBarView();
							}

							TryLoad();
						};
					}
					catch (Exception)
					{
						try
						{
							ItemsScroll.ViewTreeObserver.ScrollChanged += (sender, e) =>
							{
								if (ItemsScroll.ReachedTop)
								{
									ShowBottomBarView();
								}
								else
								{
									HideBottomBarView();
								}
								TryLoad();
							};
						}
						catch (Exception) { }
					}

					sortLayout = FindViewById<LinearLayout>(Resource.Id.sortLayout);

					// Keeps the layout height of the sort panel so the button can restore it. The
					// panel starts collapsed at height zero.
					int tempHeight = sortLayout.LayoutParameters.Height;
					sortLayout.LayoutParameters.Height = 0;
					sortLayout.Visibility = ViewStates.Gone;

					sortButton.Typeface = FontAwesomeFont;
					sortButton.Text = FontAwesome.FASort;

					sortButton.Visibility = ViewStates.Gone;

					sortButton.Click += (sender, e) => {

						// Toggles the panel. A panel with a measured height animates to zero over
						// 200 ms, and a collapsed one gets its saved height back at once.
						if (sortLayout.Height > 0)
						{
							var anim = new SizeAnimation(sortLayout, "Height", 0);
							anim.Duration = 200;
							anim.Interpolator = new AccelerateInterpolator();
							sortLayout.StartAnimation(anim);
						}
						else
						{
							sortLayout.LayoutParameters.Height = tempHeight;
							sortLayout.RequestLayout();
						}
					};



					LinearLayout defaultSort = FindViewById<LinearLayout>(Resource.Id.defaultSort);
					defaultFilterCheck = FindViewById<TextView>(Resource.Id.defaultFilterCheck);

					LinearLayout brandSort = FindViewById<LinearLayout>(Resource.Id.brandSort);
					brandFilterCheck = FindViewById<TextView>(Resource.Id.brandFilterCheck);

					LinearLayout priceAscSort = FindViewById<LinearLayout>(Resource.Id.priceAscSort);
					priceAscFilterCheck = FindViewById<TextView>(Resource.Id.priceAscFilterCheck);

					LinearLayout priceDescSort = FindViewById<LinearLayout>(Resource.Id.priceDescSort);
					priceDescFilterCheck = FindViewById<TextView>(Resource.Id.priceDescFilterCheck);

					LinearLayout alphaAscSort = FindViewById<LinearLayout>(Resource.Id.alphaAscSort);
					alphaAscFilterCheck = FindViewById<TextView>(Resource.Id.alphaAscFilterCheck);

					LinearLayout alphaDescSort = FindViewById<LinearLayout>(Resource.Id.alphaDescSort);
					alphaDescFilterCheck = FindViewById<TextView>(Resource.Id.alphaDescFilterCheck);


					defaultFilterCheck.Typeface = FontAwesomeFont;
					brandFilterCheck.Typeface = FontAwesomeFont;
					alphaAscFilterCheck.Typeface = FontAwesomeFont;
					alphaDescFilterCheck.Typeface = FontAwesomeFont;
					priceAscFilterCheck.Typeface = FontAwesomeFont;
					priceDescFilterCheck.Typeface = FontAwesomeFont;

					defaultFilterCheck.Text = FontAwesome.FACheckCircleO;
					brandFilterCheck.Text = FontAwesome.FACheckCircleO;
					alphaAscFilterCheck.Text = FontAwesome.FACheckCircleO;
					alphaDescFilterCheck.Text = FontAwesome.FACheckCircleO;
					priceAscFilterCheck.Text = FontAwesome.FACheckCircleO;
					priceDescFilterCheck.Text = FontAwesome.FACheckCircleO;

					defaultFilterCheck.Visibility = ViewStates.Invisible;
					brandFilterCheck.Visibility = ViewStates.Invisible;
					alphaAscFilterCheck.Visibility = ViewStates.Invisible;
					alphaDescFilterCheck.Visibility = ViewStates.Invisible;
					priceAscFilterCheck.Visibility = ViewStates.Invisible;
					priceDescFilterCheck.Visibility = ViewStates.Invisible;

					// Marks the current order in the panel. Only one check is visible, because all
					// six were made invisible just above.
					if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.Default)
					{
						defaultFilterCheck.Visibility = ViewStates.Visible;
					}
					if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.Brand)
					{
						brandFilterCheck.Visibility = ViewStates.Visible;
					}

					if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.AlphaAsc)
					{
						alphaAscFilterCheck.Visibility = ViewStates.Visible;
					}
					if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.AlphaDesc)
					{
						alphaDescFilterCheck.Visibility = ViewStates.Visible;
					}
					if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.PriceAsc)
					{
						priceAscFilterCheck.Visibility = ViewStates.Visible;
					}
					if (Core.Helpers.Helper.PreferredMenuItemOrder == SortType.PriceDesc)
					{
						priceDescFilterCheck.Visibility = ViewStates.Visible;
					}

					// Each sort row applies its order through SortBy, which also closes the panel
					// and searches again.
					defaultSort.Click += async (sender, e) =>
					{
						await SortBy(SortType.Default);
					};

					brandSort.Click += async (sender, e) =>
					{
						await SortBy(SortType.Brand);
					};

					priceAscSort.Click += async (sender, e) =>
					{
						await SortBy(SortType.PriceAsc);
					};

					priceDescSort.Click += async (sender, e) =>
					{
						await SortBy(SortType.PriceDesc);
					};

					alphaAscSort.Click += async (sender, e) =>
					{
						await SortBy(SortType.AlphaAsc);
					};

					alphaDescSort.Click += async (sender, e) =>
					{
						await SortBy(SortType.AlphaDesc);
					};

					_searchBar.QueryHint = Resources.GetString(Resource.String.Menu_Search_Location_Text) + " " + title + "...";
					_searchBar.SetIconifiedByDefault(false);
					_searchBar.ClearFocus();
					
					// Submitting runs a new search only when the trimmed query has at least three
					// characters. Shorter queries show an error toast and leave the list as it is.
					_searchBar.QueryTextSubmit += async (sender, e) =>
					{
						if (_searchBar.Query.Trim().Length >= 3)
						{
							hasSearched = true;
							await Search();
						}
						else
						{
							View toastView = LayoutInflater.Inflate(Resource.Layout.ToastItemNotFound, null);
							Toast(Resources.GetString(Resource.String.Toast_Menu_SearchError), ToastType.Error);
						}
					};

					//The event when a suggestion is clicked
					_searchBar.SuggestionClick += (sender, e) =>
					{
						hasSearched = true;
						var selectedSearch = suggestionList[e.Position];
						_searchBar.SetQuery(selectedSearch.SuggestionText, true);
					};

					_searchBar.QueryTextChange += async (sender, e) =>
					{
						// The adapter gets every change to the query, not only submitted ones.
						ItemsAdapter.SearchTerm = _searchBar.Query.Trim();

						// Live suggestions are rebuilt only when the profile has beta features
						// turned on. An empty query swaps in an empty cursor and clears the
						// dropdown.
						if (Core.Helpers.Helper._fenvolixService.CurrentState.Profile.ShowBetaFeatures == true)
						{
							// The suggestion adapter maps the suggest_text_1 column to the list
							// row text. _id holds the row index, and suggestion text fills the
							// other two columns.
							string[] columns = new string[] { "_id", "suggest_text_1", "suggest_intent_data" };
							MatrixCursor cursor = new MatrixCursor(columns);

							if (_searchBar.Query.Trim().Length > 0)
							{
								var query = _searchBar.Query.Trim();
								var newSuggestions = new List<SearchSuggestionItem>();
								
								foreach (string item in await GetSearchSuggestions(query.ToUpper(), Core.Helpers.Helper.LastSelectedBusiness.Id, _search))
								{
									newSuggestions.Add(new SearchSuggestionItem()
									{
										SuggestionText = item
									});
								}

								// Results for a query that is no longer in the box are dropped.
								if (query != _searchBar.Query.Trim())
								{
									return;
								}

								// The list captured by the SuggestionClick handler is replaced
								// together with the cursor, so clicked positions line up with the
								// new rows.
								suggestionList = newSuggestions;

								for (int i = 0; i < suggestionList.Count; i++)
								{
									Java.Lang.Object[] row = new Java.Lang.Object[] { new Java.Lang.String(i.ToString()), new Java.Lang.String(suggestionList[i].SuggestionText), new Java.Lang.String(suggestionList[i].SuggestionText) };
									cursor.AddRow(row);
								}
							}

							suggestionAdapter.SwapCursor(cursor);

							//Notify the adapter about the newly available data
							suggestionAdapter.NotifyDataSetChanged();
						}
					};
				}

				// Preloaded items are shown directly. dontLoad makes the next TryLoad call skip
				// paging once. Otherwise a first Search runs, with the intent query put in the box
				// first when one was passed.
				if (_items != null)
				{
					dontLoad = true;
					ItemsAdapter.Items = _items;
					ItemsAdapter.NotifyDataSetChanged();
				}
				else if (!string.IsNullOrEmpty(searchQuery))
				{
					_searchBar.SetQuery(searchQuery, false);
					StartLoading();

					await Search();
				}
				else
				{
					StartLoading();

					await Search();
				}

				_searchBar.Focusable = true;
				_searchBar.ClearFocus();

				string[] columns2 = new string[] { "_id", "suggest_text_1", "suggest_intent_data" };
				MatrixCursor cursor2 = new MatrixCursor(columns2);

				suggestionList = new List<SearchSuggestionItem>();

				var firstSuggestions = new List<SearchSuggestionItem>();
				// Fills the dropdown once for the current query. It uses a new, empty MenuSearch
				// rather than _search, and it runs whether or not beta features are on.
				foreach (string item in await GetSearchSuggestions(_searchBar.Query.Trim().ToUpper(), Core.Helpers.Helper.LastSelectedBusiness.Id, new MenuSearch()))
				{
					firstSuggestions.Add(new SearchSuggestionItem()
					{
						SuggestionText = item
					});
				}
				suggestionList = firstSuggestions;

				for (int i = 0; i < suggestionList.Count; i++)
				{
					Java.Lang.Object[] row = new Java.Lang.Object[] { new Java.Lang.String(i.ToString()), new Java.Lang.String(suggestionList[i].SuggestionText), new Java.Lang.String(suggestionList[i].SuggestionText) };
					cursor2.AddRow(row);
				}

				suggestionAdapter.SwapCursor(cursor2);

				//Notify the adapter about the newly available data
				suggestionAdapter.NotifyDataSetChanged();

			}
			catch (Exception error)
			{
				Crashes.TrackError(error);
			}
			// Runs after both success and failure, so the loading indicator does not stay up after
			// setup.
			StopLoading();
		}


		/// <summary>
		/// Applies a sort chosen in the panel. It moves the check mark, updates the sort label,
		/// animates the panel closed and stores the order in _search. It searches again only when
		/// the trimmed query is empty or has at least three characters, so a one- or two-character
		/// query shows the error toast instead. The preferred order is saved in both cases.
		/// </summary>
		async Task SortBy(SortType type)
		{
			defaultFilterCheck.Visibility = ViewStates.Invisible;
			brandFilterCheck.Visibility = ViewStates.Invisible;
			alphaAscFilterCheck.Visibility = ViewStates.Invisible;
			alphaDescFilterCheck.Visibility = ViewStates.Invisible;
			priceAscFilterCheck.Visibility = ViewStates.Invisible;
			priceDescFilterCheck.Visibility = ViewStates.Invisible;

			if (type == SortType.Default)
			{
				defaultFilterCheck.Visibility = ViewStates.Visible;
			}
			if (type == SortType.Brand)
			{
				brandFilterCheck.Visibility = ViewStates.Visible;
			}

			if (type == SortType.AlphaAsc)
			{
				alphaAscFilterCheck.Visibility = ViewStates.Visible;
			}
			if (type == SortType.AlphaDesc)
			{
				alphaDescFilterCheck.Visibility = ViewStates.Visible;
			}
			if (type == SortType.PriceAsc)
			{
				priceAscFilterCheck.Visibility = ViewStates.Visible;
			}
			if (type == SortType.PriceDesc)
			{
				priceDescFilterCheck.Visibility = ViewStates.Visible;
			}

			if (type == SortType.Default)
			{
				sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_Default);
			}
			if (type == SortType.Brand)
			{
				sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_Brand);
			}

			if (type == SortType.AlphaAsc)
			{
				sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_ItemTitle) + FontAwesome.FASortAlphaAsc;
			}
			if (type == SortType.AlphaDesc)
			{
				sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_ItemTitle) + FontAwesome.FASortAlphaDesc;
			}
			if (type == SortType.PriceAsc)
			{
				sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_ItemPrice) + FontAwesome.FASortNumericAsc;
			}
			if (type == SortType.PriceDesc)
			{
				sortText.Text = Resources.GetString(Resource.String.Menu_SortOption_ItemPrice) + FontAwesome.FASortNumericDesc;
			}

			var anim = new SizeAnimation(sortLayout, "Height", 0);
			anim.Duration = 200;
			anim.Interpolator = new AccelerateInterpolator();
			sortLayout.StartAnimation(anim);

			_search.Sort = type;

			if (_searchBar.Query.Trim().Length >= 3 || _searchBar.Query.Trim().Length == 0)
			{
				await Search();
			}
			else
			{
				View toastView = LayoutInflater.Inflate(Resource.Layout.ToastItemNotFound, null);
				Toast(Resources.GetString(Resource.String.Toast_Menu_SearchError), ToastType.Error);
			}

			Core.Helpers.Helper.PreferredMenuItemOrder = type;
		}

		/// <summary>
		/// Starts the next page only when four things hold: no load is in progress, the one-time
		/// skip is not set, the scroll view is at its bottom, and the last page came back full.
		/// dontLoad is cleared on every call, so setting it suppresses exactly one check. Example:
		/// after preloaded items, the first scroll event does nothing and later ones page normally.
		/// </summary>
		public void TryLoad()
		{
			if (!_loadingItems)
			{
				if (!dontLoad)
				{
					if (ItemsScroll.ReachedBottom)
					{
						if (_search.LoadMore)
						{
							{

								// LoadMore is queued on the UI thread because it updates views and
								// the adapter.
								RunOnUiThread(async () =>
								{
									await LoadMore();
								});

							}
						}
					}
				}
			}
			dontLoad = false;
		}

		/// <summary>
		/// Scroll listener that calls TryLoad on its activity. _context is only set by the
		/// constructor that takes the activity, and ScrollView must be assigned before events
		/// arrive.
		/// </summary>
		class OnScrollChangedListener : Java.Lang.Object, ViewTreeObserver.IOnScrollChangedListener
		{
			private MenuActivity _context;
			public OnScrollChangedListener()
			{
				
			}

			public OnScrollChangedListener(MenuActivity context)
			{
				_context = context;
			}
			public LockableScrollView ScrollView { get; set; }

			/// <summary>
			/// t is the vertical change between the old and new scroll positions, and TryLoad is
			/// called when it is zero.
			/// </summary>
			public void OnScrollChange(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
			{
				int t = oldScrollY - scrollY;
				int b = v.Height - (ScrollView.Height + scrollY);

				if (t == 0)
				{
					_context.TryLoad();
				}
			}

			/// <summary>
			/// The distance to the bottom is the height of the last child minus the visible height
			/// plus the scroll offset. Example: a 2000 px child, an 800 px view and a ScrollY of
			/// 1200 give 0, so TryLoad runs.
			/// </summary>
			public void OnScrollChanged()
			{
				var view = ScrollView.GetChildAt(ScrollView.ChildCount - 1);
				int bottomDetector = view.Height - (ScrollView.Height + ScrollView.ScrollY);

				if (bottomDetector == 0)
				{
					_context.TryLoad();
				}
			}

		}
		private TextView millisecondsLabel;
		private bool dontLoad;

		/// <summary>
		/// Runs a fresh search from page 0 with the trimmed, upper-cased query and the current
		/// sort. It records the search as an interaction and replaces the adapter's items with the
		/// result. The elapsed time is shown in seconds, so 1234 ms shows as 1.234.
		/// </summary>
		private async Task Search()
		{
			StartLoading();
			try
			{
				_loadingItems = true; 
				_search.Page = 0;
				ItemsRecycler.RequestFocusFromTouch();
				_search.SearchString = _searchBar.Query.ToUpper().Trim();
				DataServices.RegisterInteraction(InteractionType.Searched, new Dictionary<string, string>() { { "BusinessName", Helper.LastSelectedBusiness.Name }, { "BusinessId", Helper.LastSelectedBusiness.Id }, { "SearchTerm", _search.SearchString.Trim().ToUpper() } });
				var timedResult = await DataServices.TimedSearchItems(Core.Helpers.Helper.LastSelectedBusiness.Id, _search, 26);

				var itemViewModels = timedResult.Items;
				millisecondsLabel.Text = string.Format("{0} {1}", timedResult.Time / 1000.0, Resources.GetString(Resource.String.Menu_Seconds));
				StopLoading();
				// A page of exactly 26 items allows more pages. A shorter page ends paging until
				// the next search.
				_search.LoadMore = ((itemViewModels.Count == 26));

				ItemsAdapter.Items = itemViewModels;
				ItemsAdapter.NotifyDataSetChanged();
				StopLoading();
			}
			catch (Exception error)
			{
				_loadingItems = false;
				Crashes.TrackError(error);
				StopLoading();
			}
			StopLoading();
			// _loadingItems stays true for 1.5 seconds after the results arrive. Scroll events
			// fired while the new list is laid out therefore cannot start LoadMore at once.
			await Task.Run(() => {
				Thread.Sleep(1500);
				_loadingItems = false;
			});
		}

		/// <summary>
		/// Fetches the next page with the same search settings and appends each item to the
		/// adapter, inserting it at the end. pageFetched tells a failed request apart from a
		/// failure after the response arrived. Only a failed request moves the page number back, so
		/// the next scroll asks for the same page again.
		/// </summary>
		private async Task LoadMore()
		{
			StartLoading();
			bool pageFetched = false;
			try
			{
				_loadingItems = true;
				// The page advances before the request and is stepped back if the request fails.
				_search.Page = _search.Page + 1;
				
				var timedResult = await DataServices.TimedSearchItems(Core.Helpers.Helper.LastSelectedBusiness.Id, _search, 26);
				pageFetched = true;

				var itemViewModels = timedResult.Items;
				millisecondsLabel.Text = string.Format("{0} {1}", timedResult.Time / 1000.0, Resources.GetString(Resource.String.Menu_Seconds));
				StopLoading();
				_search.LoadMore = ((itemViewModels.Count == 26));

				foreach (var menuItem in itemViewModels)
				{
					ItemsAdapter.Items.Add(menuItem);
					// Each insert is reported at the last index, which matches appending to the
					// end of the collection.
					ItemsAdapter.NotifyItemInserted(ItemsAdapter.ItemCount - 1);
				}
				StopLoading();
			}
			catch (Exception error)
			{
				if (!pageFetched)
				{
					_search.Page = _search.Page - 1;
				}
				_loadingItems = false;
				Crashes.TrackError(error);
				StopLoading();
			}
			StopLoading();
			// Like Search, it keeps _loadingItems set for 1.5 seconds so further scroll events do
			// not fetch again at once.
			await Task.Run(() => {
				Thread.Sleep(1500);
				_loadingItems = false;
			});
		}
	}
}
