/*
 * Feeds a RecyclerView with the menu items of one department grouping, followed by a "view all"
 * tile that the constructor adds once if it is missing. OnCreateViewHolder inflates one shared
 * layout, and OnBindViewHolder fills it either as the view-all tile or as an item card. Each bind
 * also wires click handlers, which are stored per holder in two dictionaries so that rebinding a
 * recycled holder replaces its old handlers instead of stacking them. Clicking an item records
 * interactions in background tasks and opens the item screen, while clicking view-all maps the
 * department key to a search type and opens a menu or department screen. Selections pass to the
 * next screen through static Helper state such as LastSelectedBusiness, LastSelectedMenuItem and
 * LastSelectedGroup.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    public class DynamicDepartmentMenuItemAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Items shown by this adapter, indexed by position; after construction it also contains
        /// the VIEWALL sentinel item.
        /// </summary>
        MenuViewViewModel.Grouping<string, MenuItem> _department;
        Typeface _font;
        /// <summary>
        /// When true, tapping view-all on a regular department shows an outdated-department error
        /// toast, but navigation still continues afterwards.
        /// </summary>
        bool _versionIsBehind;
        /// <summary>
        /// Activity used for string resources, toasts, the add popup, the loading indicator and
        /// starting other activities.
        /// </summary>
        SyvatorActivity _context;
        /// <summary>
        /// Department key copied at construction; the view-all click handler compares it with
        /// localized department names to pick the destination.
        /// </summary>
        string key;
        /// <summary>
        /// Remembers the quick-add handler last attached to each holder so the next bind can
        /// unsubscribe it; without this, a recycled holder would gain one more handler per bind and
        /// a single tap would open the popup several times. Entries are overwritten but never
        /// removed, so the map grows only with the number of holders created.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<SectionMenuItemViewHolder, EventHandler> _quickAddHandlers =
            new System.Collections.Generic.Dictionary<SectionMenuItemViewHolder, EventHandler>();
        /// <summary>
        /// Same bookkeeping as the quick-add map, for the click handler on each holder's item
        /// container.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<SectionMenuItemViewHolder, EventHandler> _containerHandlers =
            new System.Collections.Generic.Dictionary<SectionMenuItemViewHolder, EventHandler>();

        /// <summary>
        /// A null department becomes an empty grouping with an empty key, so ItemCount and binding
        /// still work and show only the view-all tile.
        /// </summary>
        public DynamicDepartmentMenuItemAdapter(MenuViewViewModel.Grouping<string, MenuItem> department, Typeface font,
            bool versionIsBehind, SyvatorActivity context)
        {
            if (department == null)
            {
                department = new MenuViewViewModel.Grouping<string, MenuItem>("", new System.Collections.Generic.List<MenuItem>());
            }
            _department = department;
            // The sentinel is added only if no VIEWALL item exists, so passing the same grouping
            // to a new adapter does not produce a second tile. It is added to the caller's
            // grouping object itself; for example, a grouping of 3 items becomes 4, and ItemCount
            // reports 4.
            if (!_department.Any(i => i.Id == "VIEWALL"))
            {
                _department.Add(new MenuItem
                {
                    Id = "VIEWALL",
                    SuperSectionName = department.Key
                });
            }
            key = department.Key;
            _font = font;
            _versionIsBehind = versionIsBehind;
            _context = context;
        }

        /// <summary>
        /// Every position uses the same layout and viewType is ignored; attachToRoot is false
        /// because the RecyclerView attaches the view itself.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.DepartmentMenuItemView, parent, false);

            var vh = new SectionMenuItemViewHolder(v);
            return vh;
        }

        /// <summary>
        /// The whole bind runs inside a try block. Any exception is reported to App Center and the
        /// bind stops there, which can leave a holder partly filled and without fresh click
        /// handlers.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var vh = holder as SectionMenuItemViewHolder;
                var _item = _department[position];
                // A holder of another type, or a null item, is skipped without touching views or
                // handlers.
                if (vh == null || _item == null)
                {
                    return;
                }
                // The item is stored on the holder because the container click handler reads
                // vh.Item when the tap happens, so it always acts on the holder's latest bind.
                vh.Item = _item;
                // The VIEWALL sentinel hides every item view and shows only the localized "view
                // all" label in the adapter's font.
                if (_item.Id == "VIEWALL")
                {
                    vh.priceLbl.Visibility = ViewStates.Gone;
                    vh.brandLbl.Visibility = ViewStates.Gone;
                    vh.nameLbl.Visibility = ViewStates.Gone;
                    vh.mask.Visibility = ViewStates.Gone;
                    vh.itemImage.Visibility = ViewStates.Gone;
                    vh.promoPriceLbl.Visibility = ViewStates.Gone;
                    vh.QuickAddBtn.Visibility = ViewStates.Gone;
                    vh.ViewAllMask.Typeface = _font;
                    vh.ViewAllMask.Text = _context.Resources.GetString(Resource.String.ViewAll);
                    vh.ViewAllMask.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Every view is set back to visible because holders are recycled: one that
                    // last showed the view-all tile would otherwise keep its item views hidden.
                    vh.ViewAllMask.Visibility = ViewStates.Gone;
                    vh.priceLbl.Visibility = ViewStates.Visible;
                    vh.brandLbl.Visibility = ViewStates.Visible;
                    vh.nameLbl.Visibility = ViewStates.Visible;
                    vh.mask.Visibility = ViewStates.Visible;
                    vh.itemImage.Visibility = ViewStates.Visible;
                    vh.promoPriceLbl.Visibility = ViewStates.Visible;
                    vh.QuickAddBtn.Visibility = ViewStates.Visible;
                    vh.brandLbl.Text = _item.Brand;
                    vh.nameLbl.Text = _item.Name + " " + _item.Description;
                    vh.itemImage.DataLocationUri = _item.ImageUrl;
                    // The image is downsampled to a third of the screen width, and the "basket"
                    // file is shown as a placeholder while it loads.
                    ImageService.Instance.LoadUrl(_item.ImageUrl).DownSample(width: MainApplication.ScreenWidth / 3).LoadingPlaceholder("basket",
                        FFImageLoading.Work.ImageSource.Filepath).Into(vh.itemImage);

                    // Only the first pricing entry is used; an item with an empty ItemPricings
                    // list throws here, and the outer catch ends the bind.
                    vh.priceLbl.Text = _item.ItemPricings[0].FormattedPrice;
                    // The promotion window includes both ends, and both dates are converted with
                    // ToAstTime before being compared with DateTime.Now. Inside the window, the
                    // regular price is shown struck through next to the main price.
                    if (_item.PromoStartDate.ToAstTime() <= DateTime.Now && _item.PromoEndDate.ToAstTime() >= DateTime.Now)
                    {
                        vh.promoPriceLbl.Text = _item.ItemPricings[0].RegularPrice.ToString("C");
                        vh.promoPriceLbl.PaintFlags = Android.Graphics.PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        // Outside the promotion window, the promo label is set to a single space.
                        vh.promoPriceLbl.Text = " ";
                    }
                    // Random-weight items get a unit suffix on both price labels, taken from the
                    // WeightType enum name. For Foot, the suffix is "EA" when the profile language
                    // is English and "CU" otherwise, so a price of "$3.50" becomes "$3.50/EA".
                    if (_item.HasRandomWeight)
                    {
                        var weightName = _item.WeightType.ToString();
                        if (_item.WeightType == RandomWeightType.Foot)
                        {
                            weightName = Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU";
                        }
                        vh.promoPriceLbl.Text += "/" + weightName;
                        vh.priceLbl.Text += "/" + weightName;
                    }
                    vh.QuickAddBtn.Typeface = _font;
                    vh.QuickAddBtn.Text = FontAwesome.FAPlus;
                    // This closure captures the _item of this bind. It logs a quick-add
                    // interaction with the business name, business id and item id, then asks the
                    // activity to show the add popup for that item.
                    EventHandler quickAddHandler = (sender, e) =>
                    {
                        var type = InteractionType.ClickedOnQuickAddButton;
                        System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
                        dictionary.Add("BusinessName", Helper.LastSelectedBusiness.Name);
                        dictionary.Add("BusinessId", Helper.LastSelectedBusiness.Id);
                        dictionary.Add("ItemId", _item.Id);
                        DataServices.RegisterInteraction(type, dictionary);
                        _context.ShowItemAddPopup(_item);
                    };
                    // Any handler left from the previous bind of this holder is detached before
                    // the new one is attached and recorded.
                    if (_quickAddHandlers.TryGetValue(vh, out var oldQuickAddHandler))
                    {
                        vh.QuickAddBtn.Click -= oldQuickAddHandler;
                    }
                    vh.QuickAddBtn.Click += quickAddHandler;
                    _quickAddHandlers[vh] = quickAddHandler;
                    // Unavailable items lose the quick-add button and show the mask overlay, while
                    // available items hide the mask.
                    if (!_item.IsAvailable)
                    {
                        vh.QuickAddBtn.Visibility = ViewStates.Gone;
                    }
                    if (_item.IsAvailable)
                    {
                        vh.mask.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        vh.mask.Visibility = ViewStates.Visible;
                    }
                }

                // One container handler serves both kinds of tile; it branches on vh.Item at tap
                // time rather than on the item captured during binding.
                EventHandler containerHandler = (sender, e) =>
                {
                    Android.Util.Log.Info(vh.Item.Id, "Item Click");
                    if (vh.Item.Id == "VIEWALL")
                    {
                        Android.Util.Log.Info(key, "Item Click");
                        try
                        {
                            // The discounts and healthy keys open their own department list
                            // screens after LastSelectedGroup is cleared; they never build a
                            // search.
                            if (_context.Resources.GetString(Resource.String.Discounts) == key)
                            {
                                _context.StartLoading();
                                Helper.LastSelectedGroup = null;
                                var dIntent = new Android.Content.Intent(_context, typeof(DepartmentsActivity));
                                _context.StartActivity(dIntent);
                            }
                            else if (_context.Resources.GetString(Resource.String.Healthy) == key)
                            {
                                _context.StartLoading();
                                Helper.LastSelectedGroup = null;
                                var dIntent = new Android.Content.Intent(_context, typeof(HealthyDepartmentsActivity));
                                _context.StartActivity(dIntent);
                            }
                            else
                            {
                                // The outdated-version check only warns the user, and the
                                // department menu still opens below.
                                if (_versionIsBehind)
                                {
                                    var view = _context.LayoutInflater.Inflate(Resource.Layout.Toast_LayoutSmall, null);
                                    _context.Toast(_context.Resources.GetString(Resource.String.DepartmentOutdatedError), ToastType.Error);
                                }

                                // The search type defaults to all. The chain compares the key
                                // against localized department names and the first location's
                                // custom department names, and the first match wins. For example,
                                // a custom department named the same as the localized Bakery
                                // string resolves to the custom department, because that check
                                // comes first.
                                SearchType st = SearchType.all;
                                if (_context.Resources.GetString(Resource.String.Beverages) == key)
                                {
                                    st = SearchType.Beverages;
                                }
                                else if (_context.Resources.GetString(Resource.String.Dairy) == key)
                                {
                                    st = SearchType.Dairy;
                                }
                                else if (_context.Resources.GetString(Resource.String.Frozen) == key)
                                {
                                    st = SearchType.Frozen;
                                }
                                else if (_context.Resources.GetString(Resource.String.HealthyItems) == key)
                                {
                                    st = SearchType.healthy;
                                }
                                else if (_context.Resources.GetString(Resource.String.Hygiene) == key)
                                {
                                    st = SearchType.Hygene;
                                }
                                else if (_context.Resources.GetString(Resource.String.Produce) == key)
                                {
                                    st = SearchType.Produce;
                                }
                                else if (_context.Resources.GetString(Resource.String.Snacks) == key)
                                {
                                    st = SearchType.Snacks;
                                }
                                else if (_context.Resources.GetString(Resource.String.FreshMeat) == key
                                         || Helper.LastSelectedBusiness.Locations[0].SyvatorCatalogName == key)
                                {
                                    st = SearchType.Meat;
                                }
                                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment01Name == key)
                                {
                                    st = SearchType.customDepartment01;
                                }
                                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment02Name == key)
                                {
                                    st = SearchType.customDepartment02;
                                }
                                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment03Name == key)
                                {
                                    st = SearchType.customDepartment03;
                                }
                                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment04Name == key)
                                {
                                    st = SearchType.customDepartment04;
                                }
                                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment05Name == key)
                                {
                                    st = SearchType.customDepartment05;
                                }
                                else if (Helper.LastSelectedBusiness.Locations[0].CustomDepartment06Name == key)
                                {
                                    st = SearchType.customDepartment06;
                                } 
                                else if (_context.Resources.GetString(Resource.String.Bakery) == key)
                                {
                                    st = SearchType.Bakery;
                                }
                                else if (_context.Resources.GetString(Resource.String.Pastry) == key)
                                {
                                    st = SearchType.Pastry;
                                }
                                else if (_context.Resources.GetString(Resource.String.Breakfast) == key)
                                {
                                    st = SearchType.Breakfast;
                                }
                                else if (_context.Resources.GetString(Resource.String.Grocery) == key)
                                {
                                    st = SearchType.Grocery;
                                }
                                else if (_context.Resources.GetString(Resource.String.PrintAd) == key)
                                {
                                    st = SearchType.PrintAd;
                                }
                                else if (_context.Resources.GetString(Resource.String.SpecialOffers) == key)
                                {
                                    st = SearchType.SpecialOffers;
                                }
                                else if (_context.Resources.GetString(Resource.String.Pharmacy) == key)
                                {
                                    st = SearchType.Pharmacy;
                                }
                                else if (_context.Resources.GetString(Resource.String.HardwareTools) == key)
                                {
                                    st = SearchType.HardwareTools;
                                }
                                else if (_context.Resources.GetString(Resource.String.AsSeenInTv) == key)
                                {
                                    st = SearchType.AsSeenInTv;
                                }
                                else if (_context.Resources.GetString(Resource.String.EnEspanol) == key)
                                {
                                    st = SearchType.EnEspanol;
                                }
                                else if (_context.Resources.GetString(Resource.String.GlutenFree) == key)
                                {
                                    st = SearchType.GlutenFree;
                                }

                                // The department click is recorded with the business id, the
                                // business name and the raw department key.
                                var type = InteractionType.DepartmentClicked;
                                System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
                                dictionary.Add("BusinessId", Helper.LastSelectedBusiness.Id);
                                dictionary.Add("BusinessName", Helper.LastSelectedBusiness.Name);
                                dictionary.Add("DepartmentName", key);
                                DataServices.RegisterInteraction(type, dictionary);

                                // The search is passed as a JSON-serialized MenuSearch extra, and
                                // the lowercased key is passed as the screen title.
                                var intent = new Intent(_context, typeof(MenuActivity));
                                intent.PutExtra("menuSearch", JsonConvert.SerializeObject(new MenuSearch
                                {
                                    BusinessId = Helper.LastSelectedBusiness.Id,
                                    SearchType = st
                                }));
                                intent.PutExtra("title", key.ToLower());
                                _context.StartActivity(intent);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Failures in view-all navigation are only reported; no loading
                            // indicator is stopped in this branch.
                            Crashes.TrackError(ex);
                        }
                    }
                    else
                    {
                        try
                        {
                            // Without connectivity, a toast is shown and the handler returns
                            // before Clicked is set, so a later tap is not blocked.
                            if (!Helper.HasInternetConnectivity)
                            {
                                var view = _context.LayoutInflater.Inflate(Resource.Layout.Toast_LayoutSmall, null);
                                _context.Toast(_context.Resources.GetString(Resource.String.NoMenuItemForBusiness),
                                    ToastType.Error);
                                return;
                            }
                            if (!vh.Item.IsAvailable)
                            {
                                var view = _context.LayoutInflater.Inflate(Resource.Layout.Toast_LayoutSmall, null);
                                _context.Toast(_context.Resources.GetString(Resource.String.ItemNotAvailable), ToastType.Error);
                                return;
                            }
                            // Clicked acts as a debounce: a second tap on this holder is ignored
                            // until the timer or the catch block clears the flag.
                            if (vh.Clicked)
                            {
                                return;
                            }
                            vh.Clicked = true;
                            // The intent below carries no extras; the tapped item is left in
                            // Helper.LastSelectedMenuItem.
                            Helper.LastSelectedMenuItem = vh.Item;
                            _context.StartLoading();
                            var interaction = new MenuItemInteraction {
                                Type = InteractionType.Click,
                                MenuItemId = Helper.LastSelectedMenuItem.Id
                            };
                            // The click interaction is sent fire-and-forget on a pool thread.
                            // Connectivity is checked again there, and any exception is swallowed,
                            // so the navigation below never waits for or depends on this request.
                            _ = System.Threading.Tasks.Task.Run(async () => {
                                    try
                                    {
                                        if (Helper.HasInternetConnectivity)
                                        {
                                            await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(interaction));
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    return;
                                });
                            // Items under the Produce key also send a second interaction, of type
                            // HealthyProductClick, in the same fire-and-forget way.
                            if(_department.Key == _context.GetString(Resource.String.Produce))
                            {
                                var interaction2 = new MenuItemInteraction {
                                    Type = InteractionType.HealthyProductClick,
                                    MenuItemId = Helper.LastSelectedMenuItem.Id
                                };
                                _ = System.Threading.Tasks.Task.Run(async () => {
                                    try
                                    {
                                        if (Helper.HasInternetConnectivity)
                                        {
                                            await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(interaction2));
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    return;
                                });
                            }
                            // When the timer finishes, Clicked is cleared so the same holder can
                            // open an item again.
                            var tim = new GeneralTimer(1000, 1000);
                            tim.Finish += () =>
                            {
                                vh.Clicked = false;
                                return true;
                            };
                            tim.Start();
                            var intent = new Android.Content.Intent(_context, typeof(MenuItemActivity));
                            _context.StartActivity(intent);
                            // The loading indicator started above is stopped as soon as the
                            // activity has been started.
                            _context.StopLoading();
                        }
                        catch (Exception ex)
                        {
                            // On failure, the debounce flag is cleared and the loading indicator
                            // stopped, so the list is not left locked or showing a spinner.
                            vh.Clicked = false;
                            Crashes.TrackError(ex);
                            _context.StopLoading();
                        }
                    }
                };
                // The previous container handler is swapped out the same way as the quick-add
                // handler, so each tap runs exactly one handler.
                if (_containerHandlers.TryGetValue(vh, out var oldContainerHandler))
                {
                    vh.itemContainer.Click -= oldContainerHandler;
                }
                vh.itemContainer.Click += containerHandler;
                _containerHandlers[vh] = containerHandler;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The count includes the VIEWALL sentinel; the null check returns 0 only if _department is
        /// null, which the constructor does not allow.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (_department != null)
                {
                    return _department.Count;
                }
                return 0;
            }
        }
    }

}
