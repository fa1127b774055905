/*
 * Builds nested menu lists: an outer list with one row per section grouping, where each row holds
 * a horizontal list of that grouping's items followed by a synthetic "view all" tile.
 * SectionsAdapter binds each row's title and view-all label so that a tap opens MenuActivity with
 * a JSON MenuSearch for the section. It then gives the row's inner RecyclerView a new
 * SectionMenuItemAdapter. That adapter appends a VIEWALL sentinel item to the grouping and renders
 * ordinary items with image, prices and a quick-add button. A tap on the sentinel opens
 * MenuActivity, and a tap on an ordinary item sets Helper.LastSelectedMenuItem and opens
 * MenuItemActivity. Click handlers are remembered per holder, so each rebind detaches the previous
 * handler before attaching one that captures the new data.
 */
namespace CaldeTo.Droid.Activities.User 
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using Android.Content;
    using Android.Content.Res;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Views;
    using Android.App;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Enums;
    using CaldeTo.Core.Client.Requests;
    using CaldeTo.Core.Data;
    using CaldeTo.Core.Helpers;
    using CaldeTo.Droid.Helpers;
    using FFImageLoading;
    using FFImageLoading.Transformations;
    using FFImageLoading.Views;
    using global::Android.Widget;
    using Microsoft.AppCenter.Crashes;
    using Newtonsoft.Json;
    using FFImageLoading.Work;
    using Acr.UserDialogs;
    using Plugin.CurrentActivity;
    using AndroidX.RecyclerView.Widget;

    public class SectionMenuItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Debounce flag for the item tap. It is set when a MenuItemActivity launch starts and
        /// cleared when the timer finishes or the launch throws, so rapid repeated taps open one
        /// screen.
        /// </summary>
        public bool Clicked;
        public TextView nameLbl;
        public TextView brandLbl;
        public TextView priceLbl;
        public TextView promoPriceLbl;
        public TextView mask;
        public TextView QuickAddBtn;
        public CustomImageViewAsync itemImage;
        public RelativeLayout itemContainer;
        /// <summary>
        /// Item from the latest bind. The container handler reads this at tap time for the id and
        /// availability checks.
        /// </summary>
        public MenuItem Item;
        /// <summary>
        /// Handlers from the previous bind, kept so the next bind can remove them before attaching
        /// new ones that capture the new item.
        /// </summary>
        public EventHandler QuickAddHandler;
        public EventHandler ContainerHandler;

        /// <summary>
        /// Label shown in place of all item views, but only for the VIEWALL sentinel tile.
        /// </summary>
        public TextView ViewAllMask;

        public SectionMenuItemViewHolder(View view) : base(view)
        {
            this.QuickAddBtn = view.FindViewById<TextView>(Resource.Id.addToCartBtn);
            this.nameLbl = view.FindViewById<TextView>(Resource.Id.itemName);
            this.brandLbl = view.FindViewById<TextView>(Resource.Id.itemBrand);
            this.priceLbl = view.FindViewById<TextView>(Resource.Id.itemPrice);
            this.promoPriceLbl = view.FindViewById<TextView>(Resource.Id.itemPromoPrice);
            this.itemImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.itemImg);
            this.itemContainer = view.FindViewById<RelativeLayout>(Resource.Id.itemContainer);
            this.mask = view.FindViewById<TextView>(Resource.Id.itemUnavailableMask);
            this.ViewAllMask = view.FindViewById<TextView>(Resource.Id.ViewAllTxt);
        }
    }

    public class SectionViewHolder : RecyclerView.ViewHolder
    {
        public TextView TitleLabel;
        public TextView CountLbl;
        public RecyclerView ItemContainer;
        /// <summary>
        /// Super-section and section ids of the bound grouping, taken from its first item. The
        /// title and view-all handlers read them from the holder when tapped.
        /// </summary>
        public string deptId;
        public string sectionId;

        public SectionViewHolder(View view) : base(view)
        {
            this.TitleLabel = view.FindViewById<TextView>(Resource.Id.sectionLbl);
            this.CountLbl = view.FindViewById<TextView>(Resource.Id.viewAllBtn);
            this.ItemContainer = view.FindViewById<RecyclerView>(Resource.Id.itemPanel);
        }
    }

    /// <summary>
    /// Horizontal item strip for one grouping. Every real item is followed by a trailing VIEWALL
    /// tile that opens the full section.
    /// </summary>
    public class SectionMenuItemAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// This is the caller's grouping itself, and the constructor may add the sentinel to it, so
        /// the grouping's own count grows by one.
        /// </summary>
        MenuViewViewModel.Grouping<string, MenuItem> _department;
        Typeface _font;
        bool _versionIsBehind;
        SyvatorActivity _context;
        /// <summary>
        /// When non-empty, item and quick-add taps also log a search-details interaction with the
        /// term trimmed and upper-cased.
        /// </summary>
        public string SearchTerm = "";

        public SectionMenuItemAdapter(MenuViewViewModel.Grouping<string, MenuItem> department, Typeface font, bool versionIsBehind, SyvatorActivity context)
        {
            _department = department;
            // Checking first keeps the sentinel single. SectionsAdapter builds a new adapter for
            // the same grouping on every bind, and each rebind would otherwise append another
            // view-all tile.
            var viewAll = _department.Any(i=> i.Id == "VIEWALL");
            if(!viewAll)
            {
                // The sentinel copies the section and super-section ids and names from the first
                // item, so the view-all tap can build its MenuSearch. First() throws on an empty
                // grouping.
                _department.Add(new MenuItem{ Id = "VIEWALL", SectionId = department.First().SectionId, SectionName = department.First().SectionName, SuperSectionName = department.First().SuperSectionName, SuperSectionId = department.First().SuperSectionId});
            }
            _font = font;
            _versionIsBehind = versionIsBehind;
            _context = context;
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_menu_items, parent, false);
            SectionMenuItemViewHolder vh = new SectionMenuItemViewHolder(itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            MenuItem _item;
            SectionMenuItemViewHolder vh;
            try
            {
                vh = holder as SectionMenuItemViewHolder;
                // The position maps straight into the grouping. The sentinel was added last, so it
                // renders as the trailing tile.
                _item = _department[position];
                if (vh == null || _item == null)
                    return;
                
                vh.Item = _item;
                vh.itemContainer.Clickable = true;

                // Sentinel tile: hide every item view and show only the localized view-all label
                // in the icon font.
                if(_item.Id == "VIEWALL")
                {
                    vh.priceLbl.Visibility = ViewStates.Gone;
                    vh.brandLbl.Visibility = ViewStates.Gone;
                    vh.nameLbl.Visibility = ViewStates.Gone;
                    vh.mask.Visibility = ViewStates.Gone;
                    vh.itemImage.Visibility = ViewStates.Gone;
                    vh.promoPriceLbl.Visibility = ViewStates.Gone;
                    vh.QuickAddBtn.Visibility = ViewStates.Gone;
                    vh.ViewAllMask.Typeface = _font;
                    vh.ViewAllMask.Text = _context.Resources.GetString(Resource.String.viewall);
                    vh.ViewAllMask.Visibility = ViewStates.Visible;
                }
                else{

                    // Ordinary item: restore every view the sentinel branch may have hidden,
                    // because the same holder can be recycled between both kinds.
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
                    // The image is downsampled to a third of the screen width, e.g. 360 for a
                    // width of 1080, and a placeholder is shown while it loads.
                    ImageService.Instance.LoadUrl(_item.ImageUrl).DownSample(MainApplication.ScreenWidth / 3).LoadingPlaceholder("basket").Into(vh.itemImage);

                    // Only the first pricing entry is shown, so the item needs at least one
                    // pricing for the rest of this bind to run.
                    vh.priceLbl.Text = _item.ItemPricings[0].FormattedPrice;
                    // The promo window includes both ends and is compared after ToAstTime
                    // conversion. Inside it, the regular price is shown struck through beside the
                    // formatted price. Outside it, a single space keeps the label in the layout.
                    if (_item.PromoStartDate.ToAstTime() <= DateTime.Now && _item.PromoEndDate.ToAstTime() >= DateTime.Now)
                    {
                        vh.promoPriceLbl.Text = _item.ItemPricings[0].RegularPrice.ToString("C");
                        vh.promoPriceLbl.PaintFlags = PaintFlags.StrikeThruText;
                    }
                    else
                    {
                        vh.promoPriceLbl.Text = " ";
                    }

                    // Random-weight items get a unit suffix on both labels. For example, price
                    // text "$3.00" with Unit weight and an English profile becomes "$3.00/EA", and
                    // an empty promo label " " becomes " /EA". Other languages use CU, and any
                    // other weight type uses its enum name.
                    if (_item.HasRandomWeight) 
                    {
                        var unit = _item.WeightType.ToString();
                        if(_item.WeightType == RandomWeightType.Unit)
                        {
                            unit = Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU";
                        }
                        vh.promoPriceLbl.Text += "/" + unit;
                        vh.priceLbl.Text += "/" + unit;
                    }
                    
                    vh.QuickAddBtn.Typeface = _font;
                    vh.QuickAddBtn.Text = FontAwesome.FAPlus;
                    // Remove the previous bind's handler first. Otherwise a recycled holder would
                    // fire once per past bind and could open the popup for an item it no longer
                    // shows.
                    if (vh.QuickAddHandler != null)
                        vh.QuickAddBtn.Click -= vh.QuickAddHandler;
                    // Logs the search event when a term is set, logs the quick-add click, then
                    // opens the add popup for the item captured at bind time.
                    vh.QuickAddHandler = (sender, e) =>
                    {
                        if(!string.IsNullOrEmpty(SearchTerm))
                        {
                            DataServices.RegisterInteraction(InteractionType.MenuSearchItemDetailsClicked, new System.Collections.Generic.Dictionary<string, string>{ {"BusinessName", Helper.LastSelectedBusiness.Name}, {"BusinessId", Helper.LastSelectedBusiness.Id}, {"SearchTerm", SearchTerm.Trim().ToUpper()}}, _item.Id);
                        }
                        DataServices.RegisterInteraction(InteractionType.ClickedOnQuickAddButton, new System.Collections.Generic.Dictionary<string, string>{ {"BusinessName", Helper.LastSelectedBusiness.Name}, {"BusinessId", Helper.LastSelectedBusiness.Id}, {"ItemId", _item.Id}}, null);
                        _context.ShowItemAddPopup(_item);
                    };
                    vh.QuickAddBtn.Click += vh.QuickAddHandler;

                    // Unavailable items lose the quick-add button and show the unavailable mask.
                    // Available items hide the mask again after the block above made it visible.
                    if (!_item.IsAvailable)
                    {
                        vh.QuickAddBtn.Visibility = ViewStates.Gone;
                    }

                    if (!_item.IsAvailable)
                    {
                        vh.mask.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        vh.mask.Visibility = ViewStates.Gone;
                    }
                
                }
                

                // The same detach-then-attach pattern applies to the container for both sentinel
                // and ordinary tiles.
                if (vh.ContainerHandler != null)
                    vh.itemContainer.Click -= vh.ContainerHandler;
                vh.ContainerHandler = (sender, e) =>
                {
                    // The branch is chosen from vh.Item at tap time, which is the item from the
                    // holder's latest bind.
                    if(vh.Item.Id == "VIEWALL"){
                        try
                        {
                            // An outdated app version only shows an error toast. The section still
                            // opens afterwards.
                            if (_versionIsBehind)
                            {
                                var view = _context.LayoutInflater.Inflate(Resource.Layout.update_available_toast, null);
                                _context.Toast(_context.Resources.GetString(Resource.String.noItemOnVersion), ToastType.Error);
                            }
                            DataServices.RegisterInteraction(InteractionType.SectionClicked, new System.Collections.Generic.Dictionary<string, string>{ { "BusinessId", Helper.LastSelectedBusiness.Id}, { "BusinessName", Helper.LastSelectedBusiness.Name}, {"SectionName", _item.SectionName}}, null);
                            var intent = new Intent(_context, typeof(MenuActivity));
                            // MenuActivity receives the section as JSON under the "menuSearch"
                            // extra, with the sentinel's SectionId as CategoryId and
                            // SuperSectionId as DepartmentId.
                            intent.PutExtra("menuSearch", JsonConvert.SerializeObject(new MenuSearch
                            {
                                BusinessId = Helper.LastSelectedBusiness.Id,
                                CategoryId = _item.SectionId,
                                DepartmentId = _item.SuperSectionId,
                                SearchType = SearchType.Section
                            }));
                            _context.StartActivity(intent);
                        }
                        catch (Exception x)
                        {
                            vh.Clicked = false;
                            Crashes.TrackError(x);
                            // On failure the loading state is stopped and the error is reported,
                            // and no screen opens.
                            _context.StopLoading();
                        }
                    }
                    else{
                        try
                        {
                            // The connectivity and availability checks return before Clicked is
                            // set, so a rejected tap does not lock the tile.
                            if (!Helper.HasInternetConnectivity)
                            {
                                var view = _context.LayoutInflater.Inflate(Resource.Layout.update_available_toast, null);
                                _context.Toast(_context.Resources.GetString(Resource.String.NotConnectedToNetwork), ToastType.Error);
                                return;
                            }

                            if (!vh.Item.IsAvailable)
                            {
                                var view = _context.LayoutInflater.Inflate(Resource.Layout.update_available_toast, null);
                                _context.Toast(_context.Resources.GetString(Resource.String.unavailableItem), ToastType.Error);
                                return;
                            }

                            // A second tap while a launch is still debounced is ignored.
                            if (vh.Clicked)
                                return;
                            vh.Clicked = true;
                            // The intent below carries no extras, so the selected item travels
                            // only through this shared field. It must be set before StartActivity.
                            Helper.LastSelectedMenuItem = vh.Item;

                            var interaction = new MenuItemInteraction
                            {
                                Type = Core.Client.Enums.InteractionType.Click,
                                MenuItemId = Helper.LastSelectedMenuItem.Id
                            };

                            // The interaction is sent fire-and-forget on a worker thread.
                            // Connectivity is checked again there, and any failure is discarded so
                            // it cannot delay or cancel navigation.
                            _ = Task.Run(async () =>
                            {
                                try
                                {
                                    if (Helper.HasInternetConnectivity)
                                        await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(interaction));
                                }
                                catch (Exception)
                                {
                                }
                            });

                            var timer = new GeneralTimer(1000, 1000);
                            // When the timer finishes, Clicked is cleared, so the tile accepts a
                            // new tap only after the timer has run out.
                            timer.Finish += () =>
                            {
                                vh.Clicked = false;
                                return true;
                            };

                            timer.Start();
                            if(!string.IsNullOrEmpty(SearchTerm))
                            {
                                DataServices.RegisterInteraction(InteractionType.MenuSearchItemDetailsClicked, new System.Collections.Generic.Dictionary<string, string>{ {"BusinessName", Helper.LastSelectedBusiness.Name}, {"BusinessId", Helper.LastSelectedBusiness.Id}, {"SearchTerm", SearchTerm.Trim().ToUpper()}}, _item.Id);
                            }

                            var intent = new Intent(_context, typeof(MenuItemActivity));
                            _context.StartActivity(intent);
                            _context.StopLoading();
                        }
                        catch (Exception x)
                        {
                            // Clearing Clicked here keeps a failed launch from leaving the tile
                            // blocked.
                            vh.Clicked = false;
                            Crashes.TrackError(x);
                            _context.StopLoading();
                        }
                    }
                    
                };
                vh.itemContainer.Click += vh.ContainerHandler;
            }
            catch(Exception x) {
                Crashes.TrackError(x);
            }
        }

        /// <summary>
        /// The count includes the appended sentinel, e.g. 5 real items give 6 tiles.
        /// </summary>
        public override int ItemCount => _department.Count;
    }

    /// <summary>
    /// Outer list of section rows. Each bind wires the section's navigation and installs a fresh
    /// inner item adapter for that row.
    /// </summary>
    public class SectionsAdapter : RecyclerView.Adapter
    {

        public ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>> _superSections;
        /// <summary>
        /// Handlers keyed by holder instance, so a rebind of a recycled holder can detach the
        /// handlers it attached last time. Entries stay for the adapter's lifetime.
        /// </summary>
        Dictionary<SectionViewHolder, EventHandler> _titleHandlers = new Dictionary<SectionViewHolder, EventHandler>();
        Dictionary<SectionViewHolder, EventHandler> _countHandlers = new Dictionary<SectionViewHolder, EventHandler>();
        Typeface _font;
        bool _versionIsBehind;
        SyvatorActivity _context;

        public SectionsAdapter(ObservableCollection<MenuViewViewModel.Grouping<string, MenuItem>> superSections, Typeface font, bool versionIsBehind, SyvatorActivity context)
        {
            _superSections = superSections;
            _font = font;
            _versionIsBehind = versionIsBehind;
            _context = context;
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.menu_section_items_home_holder, parent, false);
            SectionViewHolder vh = new SectionViewHolder(itemView);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            MenuViewViewModel.Grouping<string, MenuItem> dept;
            SectionViewHolder vh;
            try
            {
                vh = holder as SectionViewHolder;
                dept = _superSections[position];
                // dept[0] requires a non-empty grouping. The ids are stored on the holder so the
                // tap handlers read the ids of the row's latest bind.
                vh.deptId = dept[0].SuperSectionId;
                vh.sectionId = dept[0].SectionId;

                vh.TitleLabel.Text = dept.Key;
                vh.CountLbl.Typeface = _font;
                // The view-all text is followed by a chevron glyph, which is why the label uses
                // _font.
                vh.CountLbl.Text = _context.Resources.GetString(Resource.String.viewall) + " " + FontAwesome.FAChevronRight;
                vh.CountLbl.Clickable = true;
                if (_titleHandlers.TryGetValue(vh, out var oldTitleHandler))
                    vh.TitleLabel.Click -= oldTitleHandler;
                // Opens MenuActivity for this section. It captures dept for the logged name and
                // reads the ids from the holder when tapped.
                EventHandler titleHandler = (sender, e) =>
                {
                    try
                    {
                        // An outdated version only shows an error toast. Navigation continues
                        // after it.
                        if (_versionIsBehind)
                        {
                            var view = _context.LayoutInflater.Inflate(Resource.Layout.update_available_toast, null);
                            _context.Toast(_context.Resources.GetString(Resource.String.noItemOnVersion), ToastType.Error);
                        }
                        DataServices.RegisterInteraction(InteractionType.SectionClicked, new System.Collections.Generic.Dictionary<string, string>{ { "BusinessId", Helper.LastSelectedBusiness.Id}, { "BusinessName", Helper.LastSelectedBusiness.Name}, { "SectionName", dept.Key}}, null);
                        var intent = new Intent(_context, typeof(MenuActivity));
                        intent.PutExtra("menuSearch", JsonConvert.SerializeObject(new MenuSearch
                        {
                            BusinessId = Helper.LastSelectedBusiness.Id,
                            CategoryId = vh.sectionId,
                            DepartmentId = vh.deptId,
                            SearchType = SearchType.Section
                        }));
                        _context.StartActivity(intent);
                    }
                    catch (Exception x)
                    {
                        Crashes.TrackError(x);
                    }
                };
                vh.TitleLabel.Click += titleHandler;
                _titleHandlers[vh] = titleHandler;

                if (_countHandlers.TryGetValue(vh, out var oldCountHandler))
                    vh.CountLbl.Click -= oldCountHandler;
                // The view-all label performs the same logging and navigation as the title.
                EventHandler countHandler = (sender, e) =>
                {
                    try
                    {
                        if (_versionIsBehind)
                        {
                            var view = _context.LayoutInflater.Inflate(Resource.Layout.update_available_toast, null);
                            _context.Toast(_context.Resources.GetString(Resource.String.noItemOnVersion), ToastType.Error);
                        }
                        DataServices.RegisterInteraction(InteractionType.SectionClicked, new System.Collections.Generic.Dictionary<string, string>{ {"BusinessId", Helper.LastSelectedBusiness.Id}, {"Business Name", Helper.LastSelectedBusiness.Name}, {"SectionName", dept.Key}}, null);
                        var intent = new Intent(_context, typeof(MenuActivity));
                        intent.PutExtra("menuSearch", JsonConvert.SerializeObject(new MenuSearch
                        {
                            BusinessId = Helper.LastSelectedBusiness.Id,
                            CategoryId = vh.sectionId,
                            DepartmentId = vh.deptId,
                            SearchType = SearchType.Section
                        }));
                        _context.StartActivity(intent);
                    }
                    catch (Exception x)
                    {
                        Crashes.TrackError(x);
                    }
                };
                vh.CountLbl.Click += countHandler;
                _countHandlers[vh] = countHandler;

                // A new inner adapter and layout manager are set on every bind. The inner
                // constructor's VIEWALL check keeps a grouping from gaining a second sentinel when
                // its row is rebound.
                var adapter = new SectionMenuItemAdapter(dept, _font, _versionIsBehind, _context);
                var manager = new LinearLayoutManager(_context, LinearLayoutManager.Horizontal, false);
                vh.ItemContainer.SetLayoutManager(manager);
                vh.ItemContainer.SetAdapter(adapter);

            }
            catch (Exception x)
            {
                Crashes.TrackError(x);
            }
        }

        /// <summary>
        /// One row per grouping in the collection, read live from the shared reference.
        /// </summary>
        public override int ItemCount => _superSections.Count;

    }
}
