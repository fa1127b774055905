/*
 * Builds the Android views for the ordering flow: fragments for an info card, a saved delivery
 * location, a single menu item, a menu section grid and a size/price option, plus a grid adapter
 * and a cart-row view holder. Each fragment gets its model and host activity through a
 * constructor, and OnCreateView returns null when that model is null. Tap handlers first write the
 * user's choice into static Helper fields, such as LastSelectedMenuItem, finalOrder,
 * SelectedDeliveryLocation or OrderItem, and only then start the next activity. The intents carry
 * few or no extras, so that Helper state must be set before each StartActivity call.
 * MenuSectionFragment hands its group to MenuSectionAdapter, which reuses row views through a
 * holder kept in each view's Tag.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using CaldeTo.Core.Client.Models;
using MenuItem = CaldeTo.Core.Client.Models.MenuItem;
using Fragment = AndroidX.Fragment.App.Fragment;
using CaldeTo.Droid.Helpers;
using CaldeTo.Core.Helpers;
using System.Threading.Tasks;
using static CaldeTo.Droid.Activities.User.MenuActivity;
using static Android.Resource;
using Android.Gms.Maps.Model;
using Android.Gms.Maps;
using System;
using CaldeTo.Core.Data;
using CaldeTo.Core.Client.Enums;
using FFImageLoading;
using static Android.Views.View;
using Xamarin.Facebook;
using Xamarin.Facebook.Login.Widget;
using System.Net.Http;
using Microsoft.AppCenter.Crashes;
using AndroidX.RecyclerView.Widget;
using Android.Graphics.Drawables;
using static CaldeTo.Core.Client.Models.MenuViewViewModel;
using static CaldeTo.Droid.Activities.User.ConfirmSignatureActivity;
using Newtonsoft.Json;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Activities.User;
using System.Threading;

namespace CaldeTo.Droid.Fragments
{
    /// <summary>
    /// Renders one CardObject as a tappable card. A tap logs an interaction and opens the host
    /// activity's full-page popup with the card's text in the profile's language.
    /// </summary>
    public class InfoCardFragment : Fragment
    {
        CardObject _card;
        SyvatorActivity _context;
        /// <summary>
        /// With this constructor _card stays null, so OnCreateView returns null and the fragment
        /// shows nothing. Android calls the public parameterless constructor when it recreates a
        /// fragment.
        /// </summary>
        public InfoCardFragment()
        {
        }

        public InfoCardFragment(CardObject card, SyvatorActivity context)
        {
            _card = card;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_card == null)
                return null;
            try
            {
                // The layout is inflated with a null root, so the root's XML layout parameters are
                // not resolved against a parent. The card height is therefore set in code below.
                View shpc = inflater.Inflate(Resource.Layout.row_layout_card_info, null);

                TextView titleLbl = shpc.FindViewById<TextView>(Resource.Id.titleLbl);
                TextView descriptionLbl = shpc.FindViewById<TextView>(Resource.Id.descriptionLbl);
                RelativeLayout mainLayout = shpc.FindViewById<RelativeLayout>(Resource.Id.mainLayout);
                CustomImageViewAsync imageView = shpc.FindViewById<CustomImageViewAsync>(Resource.Id.cardImage);
                RelativeLayout maskContainer = shpc.FindViewById<RelativeLayout>(Resource.Id.maskContainer);
                // The card's Opacity becomes the alpha of the mask overlay, which Android treats
                // on a 0 to 1 scale.
                maskContainer.Alpha = (float)_card.Opacity;
                // The image is decoded at half the screen width to limit bitmap memory. For
                // example, a 1080 px screen decodes it at 540 px wide.
                ImageService.Instance.LoadUrl(_card.ImageUrl).DownSample(width: MainApplication.ScreenWidth / 2).Into(imageView);


                // The width stays WrapContent, and the height is tied to the screen width: 1080 *
                // 0.65 gives 702 px, and the int cast drops any fraction.
                FrameLayout.LayoutParams newLayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                newLayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.65);
                mainLayout.LayoutParameters = newLayoutParameters;

                // The language is read once, when the view is built. The click handler keeps the
                // same choice, so a later language change shows up only when the view is
                // recreated.
                if (Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en)
                {
                    titleLbl.Text = _card.TitleEng;
                    descriptionLbl.Text = _card.DescriptionEng;

                    mainLayout.Click += (sender, e) =>
                    {
                        // The interaction is recorded under DynamicCardClicked with the card Id as
                        // its only property, before the popup opens.
                        Dictionary<string, string> properties = new Dictionary<string, string>();
                        properties.Add("InfoCardId", _card.Id);
                        DataServices.RegisterInteraction(InteractionType.DynamicCardClicked, properties);
                        _context.ShowFullPagePopup(_card.ImageUrl, _card.TitleEng, _card.DescriptionEng, _card.BodyEng, _card.Opacity, _card.ActionName, _card.Action);
                    };

                }
                else
                {
                    // Any preferred language other than Language.en gets the …Spa fields.
                    titleLbl.Text = _card.TitleSpa;
                    descriptionLbl.Text = _card.DescriptionSpa;

                    mainLayout.Click += (sender, e) =>
                    {
                        Dictionary<string, string> properties = new Dictionary<string, string>();
                        properties.Add("InfoCardId", _card.Id);
                        DataServices.RegisterInteraction(InteractionType.DynamicCardClicked, properties);
                        _context.ShowFullPagePopup(_card.ImageUrl, _card.TitleSpa, _card.DescriptionSpa, _card.BodySpa, _card.Opacity, _card.ActionName, _card.Action);
                    };
                }

                return shpc;
            }
            catch (Exception ex)
            {

            }
            // An exception while building the view is caught, and a blank View tied to the host
            // activity is returned instead of the partly built one.
            return new View(_context);
        }
    }

    /// <summary>
    /// Shows a saved UserLocation with an edit button. When it is part of a transaction, tapping
    /// the row makes it the order's delivery location and then navigates according to _redirect.
    /// </summary>
    public class LocationFragment : Fragment
    {
        UserLocation _location;
        SyvatorActivity _context;
        bool _partOfTransaction;
        LayoutInflater _inflater;
        /// <summary>
        /// Decides where a selection tap leads, and is passed on to the edit screen by its enum
        /// name.
        /// </summary>
        LocationsActivity.Redirect _redirect;

        public LocationFragment()
        {
        }

        public LocationFragment(UserLocation location, SyvatorActivity context, bool partOfTransaction, LocationsActivity.Redirect redirect)
        {
            _location = location;
            _context = context;
            _partOfTransaction = partOfTransaction;
            _redirect = redirect;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_location == null)
                return null;
            _inflater = inflater;
            View view = inflater.Inflate(Resource.Layout.row_layout_location_address, null);
            RelativeLayout mainContainer = view.FindViewById<RelativeLayout>(Resource.Id.mainContainer);
            TextView nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbl);
            TextView cityLbl = view.FindViewById<TextView>(Resource.Id.cityLbl);
            TextView addressLbl = view.FindViewById<TextView>(Resource.Id.addressLbl);

            nameLbl.Text = _location.Name;
            cityLbl.Text = _location.City;
            addressLbl.Text = _location.AddressLine;

            TextView editBtn = view.FindViewById<TextView>(Resource.Id.editBtn);
            editBtn.Click += (sender, e) =>
            {
                // The location travels as a JSON string, with "editLocation" set to "1" and the
                // redirect as an enum name. The receiving activity has to deserialize and parse
                // these values.
                Intent i = new Intent(_context, typeof(Activities.User.AddLocationActivity));
                i.PutExtra("chosenLocation", Newtonsoft.Json.JsonConvert.SerializeObject(_location));
                i.PutExtra("editLocation", "1");
                i.PutExtra("Redirect", _redirect.ToString());
                StartActivity(i);
            };

            // Only in transaction mode is the edit button hidden and the whole row made a
            // selector. Otherwise the row offers editing only.
            if (_partOfTransaction)
            {
                editBtn.Visibility = ViewStates.Gone;
                mainContainer.Clickable = true;
                mainContainer.Click += async (sender, e) =>
                {
                    // The order is updated before any navigation, so the next screen already sees
                    // delivery type, location id and cost. Rounding is away from zero: 4.125
                    // becomes 4.13, where the decimal default would give 4.12.
                    Helper.finalOrder.Type = OrderType.Delivery;
                    Helper.SelectedDeliveryLocation = _location;
                    Helper.finalOrder.DeliveryLocationId = _location.Id;
                    Helper.finalOrder.DeliveryTotal = Math.Round((decimal)_location.DeliveryCost, 2, MidpointRounding.AwayFromZero);
                    Helper.LastSelectedLocation = _location;
                    DataServices.RegisterInteraction(InteractionType.DeliveryLocationSelected);
                    // The Payments branch sends the first location of Helper.LastSelectedBusiness.
                    // That business must be set and must have at least one location.
                    if (_redirect == LocationsActivity.Redirect.Payments)
                    {
                        var intent = new Intent(_context, typeof(Activities.User.PaymentMethodsActivity));
                        intent.PutExtra("PartOfOrder", true);
                        intent.PutExtra("StoreLocationId", Helper.LastSelectedBusiness.Locations[0].Id);
                        StartActivity(intent);
                    }
                    else if (_redirect == LocationsActivity.Redirect.Stores)
                    {
                        // A loading indicator is shown while delivery businesses for this location
                        // load. The Stores screen then opens with the Delivery filter passed by
                        // name.
                        _context.StartLoading();
                        await DataServices.LoadFastBusinesses(_location.Id);
                        _context.StopLoading();
                        var intent = new Intent(_context, typeof(Activities.User.StoresActivity));
                        intent.PutExtra("Filter", StoresActivity.StoreFilter.Delivery.ToString());
                        StartActivity(intent);
                    }
                    else if (_redirect == LocationsActivity.Redirect.Store)
                    {
                        // Dynamic departments are loaded for the business already held in
                        // Helper.LastSelectedBusiness, not for this location.
                        _context.StartLoading();
                        await DataServices.LoadBusinessDynamicDepartments(Helper.LastSelectedBusiness.Id);
                        _context.StopLoading();
                        var intent = new Intent(_context, typeof(Activities.User.DynamicDepartmentsActivity));
                        StartActivity(intent);
                    }
                    else if (_redirect == LocationsActivity.Redirect.Change)
                    {
                        // Change mode sets the same order fields again. Here a zero or negative
                        // cost becomes a total of 0, for example -1 gives 0, instead of being
                        // rounded.
                        Helper.LastSelectedLocation = _location;
                        Helper.finalOrder.Type = OrderType.Delivery;
                        Helper.finalOrder.DeliveryLocationId = Helper.LastSelectedLocation.Id;
                        Helper.finalOrder.DeliveryTotal = Helper.LastSelectedLocation.DeliveryCost <= 0 ? 0 : Math.Round((decimal)Helper.LastSelectedLocation.DeliveryCost, 2, MidpointRounding.AwayFromZero);
                        // The host activity is finished, then its cart is hidden and shown again,
                        // so the cart picks up the new delivery total.
                        _context.Finish();
                        _context.HideCart();
                        _context.ShowCart();
                    }
                };
            }

            view.LongClickable = true;
            view.LongClick += (sender, e) =>
            {

            };
            return view;
        }
    }
    
    /// <summary>
    /// Displays one menu item tile with price, promotion, weight unit and availability mask. A tap
    /// opens MenuItemActivity for that item.
    /// </summary>
    public class MenuItemFragment : Fragment
    {

        MenuItem _item;
        SyvatorActivity _context;
        bool _versionIsBehind;
        int _index;

        public MenuItemFragment()
        {
        }

        public MenuItemFragment(MenuItem item, SyvatorActivity context, bool versionIsBehind, int index)
        {
            _item = item;
            _context = context;
            _versionIsBehind = versionIsBehind;
            _index = index;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_item == null)
                return null;
            var view = inflater.Inflate(Resource.Layout.row_layout_menu_item_v2, null);
            // This local is captured by the click handler and works as a one-second guard. A quick
            // double tap does not open two detail screens.
            bool Clicked = false;
            try
            {
                Typeface font = Typeface.CreateFromAsset(Activity.Application.Assets, "FontAwesome.otf");

                TextView nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbl);
                TextView brandLbl = view.FindViewById<TextView>(Resource.Id.brandLbl);
                TextView promoPriceLbl = view.FindViewById<TextView>(Resource.Id.promoPriceLbl);
                TextView priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);

                CustomImageViewAsync itemImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.itemImage);


                brandLbl.Text = _item.Brand;
                // The name and description are joined with one space, for example "Milk" and "1
                // gal" give "Milk 1 gal".
                nameLbl.Text = _item.Name + " " + _item.Description;
                itemImage.DataLocationUri = _item.ImageUrl;
                // A bundled "basket" image shows while the picture downloads. The picture is
                // decoded at a third of the screen width.
                ImageService.Instance.LoadUrl(_item.ImageUrl).LoadingPlaceholder("basket", FFImageLoading.Work.ImageSource.Filepath)
                      .DownSample(width: MainApplication.ScreenWidth / 3).Into(itemImage);
                // Only the first pricing entry is shown. An empty ItemPricings throws, and the
                // catch below leaves the rest of the view as inflated.
                priceLbl.Text = _item.ItemPricings[0].FormattedPrice;



                // A promotion counts as active when today's local date lies within the start and
                // end dates after ToAstTime, both ends included. A promo ending on the 3rd still
                // shows on the 3rd.
                if (_item.PromoStartDate.ToAstTime().Date <= DateTime.Now.Date && _item.PromoEndDate.ToAstTime().Date >= DateTime.Now.Date)
                {
                    // During a promotion this label shows the regular price, formatted with "C" in
                    // the current culture and struck through. priceLbl keeps the formatted selling
                    // price.
                    promoPriceLbl.Text = _item.ItemPricings[0].RegularPrice.ToString("C");
                    promoPriceLbl.PaintFlags = PaintFlags.StrikeThruText;
                }
                else
                    promoPriceLbl.Visibility = ViewStates.Gone;

                // Random-weight items get a unit suffix on both labels. Unit becomes "EA" or "CU"
                // depending on language, and other weight types use their enum name, for example
                // "$2.99" becomes "$2.99/EA".
                if (_item.HasRandomWeight)
                {
                    string weight = _item.WeightType.ToString();

                    if (_item.WeightType == RandomWeightType.Unit)
                    {
                        weight = Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU";
                    }

                    promoPriceLbl.Text += "/" + weight;
                    priceLbl.Text += "/" + weight;
                }

                LinearLayout itemLayout = view.FindViewById<LinearLayout>(Resource.Id.itemLayout);
                TextView maskContainer = view.FindViewById<TextView>(Resource.Id.maskContainer);

                // Unavailable items show the mask overlay. The click handler separately refuses to
                // open them.
                if (_item.IsAvailable)
                {
                    maskContainer.Visibility = ViewStates.Gone;
                }
                else
                {
                    maskContainer.Visibility = ViewStates.Visible;
                }

                itemLayout.Clickable = true;
                itemLayout.Click += (sender, e) =>
                {
                    // Connectivity is checked first, then availability, then the double-tap guard.
                    // The first two return before Clicked is set, so they show their toast on
                    // every tap.
                    if (!Helper.HasInternetConnectivity)
                    {
                        var toastView = inflater.Inflate(Resource.Layout.custom_toast, null);
                        _context.Toast(Resources.GetString(Resource.String.NoInternetConnection), ToastType.Error);
                        return;
                    }
                    if (!_item.IsAvailable)
                    {
                        var toastView = inflater.Inflate(Resource.Layout.custom_toast, null);
                        _context.Toast(Resources.GetString(Resource.String.ItemNotAvailable), ToastType.Error);
                        return;
                    }
                    if (Clicked)
                        return;
                    Clicked = true;
                    // The intent carries no extras, so Helper.LastSelectedMenuItem is the only
                    // item data handed to the next screen.
                    Helper.LastSelectedMenuItem = _item;
                    Intent intent = new Intent(_context, typeof(Activities.User.MenuItemActivity));
                    // SingleTop reuses MenuItemActivity when it is already at the top of the task,
                    // instead of stacking a new instance.
                    intent.AddFlags(ActivityFlags.SingleTop);


                    StartActivity(intent);
                    // The guard is cleared after one second on a thread-pool thread.
                    Task.Run(() => { Thread.Sleep(1000); Clicked = false; });

                };
            }
            catch(Exception ex)
            {
                Clicked = false;
            }

           

            return view;
        }
    }

    /// <summary>
    /// Adapts one Grouping of menu items for a GridView. Positions index the group directly, and
    /// each item id is its position.
    /// </summary>
    internal class MenuSectionAdapter : BaseAdapter<MenuItem>
    {
        SyvatorActivity _context;
        Typeface _font;
        Grouping<string, MenuItem> Items { get; set; }

        public MenuSectionAdapter(Grouping<string, MenuItem> items, Typeface font, SyvatorActivity context)
        {
            Items = items;
            _context = context;
            _font = font;
        }

        public override MenuItem this[int position]
        {
            get { return Items[position]; }
        }

        public override int Count
        {
            get
            {
                return Items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// New rows are inflated against the parent without attaching, so grid layout params apply.
        /// Recycled rows get their cached holder back from Tag.
        /// </summary>
        public override View GetView(int position, View view, ViewGroup parent)
        {
            MenuItemViewHolder holder = null;
            if (view == null)
            {
                view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.row_layout_menu_item_with_options_v2, parent, false);

                holder = new MenuItemViewHolder();
                holder.nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbl);
                holder.brandLbl = view.FindViewById<TextView>(Resource.Id.brandLbl);
                holder.promoPriceLbl = view.FindViewById<TextView>(Resource.Id.promoPriceLbl);
                holder.priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
                holder.itemImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.itemImage);
                holder.mask = view.FindViewById<TextView>(Resource.Id.maskContainer);
                view.Tag = holder;
            }
            else
            {
                holder = (MenuItemViewHolder)view.Tag;
            }

            try
            {
                // Every field is bound again on each call, because a recycled row still holds the
                // previous item's values.
                holder.brandLbl.Text = Items[position].Brand;
                holder.nameLbl.Text = Items[position].Name + " " + Items[position].Description;
                holder.itemImage.DataLocationUri = Items[position].ImageUrl;
                ImageService.Instance.LoadUrl(Items[position].ImageUrl).LoadingPlaceholder("basket", FFImageLoading.Work.ImageSource.Filepath)
                    .DownSample(width: MainApplication.ScreenWidth / 3).Into(holder.itemImage);
                // Price text is reset on every bind, so the weight suffix added below appears once
                // and does not build up on reused rows.
                holder.priceLbl.Text = Items[position].ItemPricings[0].FormattedPrice;

                // If this test fails, the promo label is hidden. Rows are recycled, so a row that
                // shows a promotion makes the label visible again.
                if (Items[position].PromoStartDate.ToAstTime().Date <= DateTime.Now.Date && Items[position].PromoEndDate.ToAstTime().Date >= DateTime.Now.Date)
                {
                    holder.promoPriceLbl.Visibility = ViewStates.Visible;
                    holder.promoPriceLbl.Text = Items[position].ItemPricings[0].RegularPrice.ToString("C");
                    holder.promoPriceLbl.PaintFlags = PaintFlags.StrikeThruText;
                }
                else
                    holder.promoPriceLbl.Visibility = ViewStates.Gone;

                if (Items[position].HasRandomWeight)
                {
                    string weight = Items[position].WeightType.ToString();

                    if (Items[position].WeightType == RandomWeightType.Unit)
                    {
                        weight = Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU";
                    }

                    holder.promoPriceLbl.Text += "/" + weight;
                    holder.priceLbl.Text += "/" + weight;
                }

                // Visibility is set both ways, so a recycled row never keeps the mask state of
                // another item.
                if (Items[position].IsAvailable)
                {
                    holder.mask.Visibility = ViewStates.Gone;
                }
                else
                {
                    holder.mask.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception e)
            {
            }

            return view;
        }

        /// <summary>
        /// The holder derives from Java.Lang.Object because View.Tag only accepts Java objects.
        /// </summary>
        private class MenuItemViewHolder : Java.Lang.Object
        {
            public TextView nameLbl;
            public TextView brandLbl;
            public TextView promoPriceLbl;
            public TextView priceLbl;
            public CustomImageViewAsync itemImage;
            public TextView mask;
        }

    }
    /// <summary>
    /// Shows a section heading above a GridView of that section's items. The grid's height is set
    /// so that every row fits.
    /// </summary>
    public class MenuSectionFragment : Fragment
    {
        Grouping<string, MenuItem> _group;
        MenuActivity _context;
        Typeface _font;
        MenuSectionAdapter adapter;
        public MenuSectionFragment()
        {
        }

        public MenuSectionFragment(Grouping<string, MenuItem> group, MenuActivity context, Typeface font)
        {
            _group = group;
            _context = context;
            _font = font;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_group == null)
                return null;
            View view = inflater.Inflate(Resource.Layout.row_layout_menu_section, null);

            TextView sectionNameLbl = view.FindViewById<TextView>(Resource.Id.sectionNameLbl);
            sectionNameLbl.Text = _group.Key;
            sectionNameLbl.Clickable = true;
            sectionNameLbl.Click += (sender, e) =>
            {

            };

            adapter = new MenuSectionAdapter(_group, _font, _context);

            // Every section view that is created increments the shared Helpers.General.IdOffset
            // counter.
            Helpers.General.IdOffset++;

            GridView sectionItemsGridView = view.FindViewById<GridView>(Resource.Id.sectionItemsGridView);

            // There are two columns, each half of the screen width minus 5 px: (1080 - 5) / 2
            // gives 537 px with integer division.
            sectionItemsGridView.SetColumnWidth((MainApplication.ScreenWidth - 5) / 2);

            sectionItemsGridView.Adapter = adapter;

            // The row count is the item count divided by two, rounded up. With 5 items and a
            // catImageSize of 150 px: 3 rows * 170 + 30 = 540 px. An empty group gets 30 px.
            int count = _group.Count;

            if ((count % 2) != 0)
            {
                count = count + 1;
            }

            int itemcount = count / 2;
            float wantedHeight = itemcount * (Resources.GetDimension(Resource.Dimension.catImageSize) + 20);

            sectionItemsGridView.LayoutParameters.Height = (int)wantedHeight + 30;
            // One guard is shared by all taps in this section, so it blocks a second tap on any of
            // its items for one second.
            bool Clicked = false;
            sectionItemsGridView.ItemClick += (sender, e) =>
            {
                if (!Helper.HasInternetConnectivity)
                {
                    var toastView = inflater.Inflate(Resource.Layout.custom_toast, null);
                    _context.Toast(Resources.GetString(Resource.String.NoInternetConnection), ToastType.Error);
                    return;
                }
                // e.Position indexes the same group the adapter was built from, so the tap maps to
                // the item that is shown.
                if (!_group[e.Position].IsAvailable)
                {
                    var toastView = inflater.Inflate(Resource.Layout.custom_toast, null);
                    _context.Toast(Resources.GetString(Resource.String.ItemNotAvailable), ToastType.Error);
                    return;
                }

                if (Clicked)
                    return;
                Clicked = true;
                Helper.LastSelectedMenuItem = _group[e.Position];
                Intent intent = new Intent(_context, typeof(Activities.User.MenuItemActivity));
                StartActivity(intent);
                Task.Run(() => { Thread.Sleep(1000); Clicked = false; });
            };

            return view;
        }
    }

    /// <summary>
    /// Shows one size/price option with an add button. Add builds a fresh Helper.OrderItem from the
    /// selected menu item and this option, then opens ProcessExtrasActivity.
    /// </summary>
    public class OptionFragment : Fragment
    {
        MenuItem.ItemPricing _option;
        Context _context;
        public OptionFragment()
        {
        }

        public OptionFragment(MenuItem.ItemPricing option, Context context)
        {
            _option = option;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_option == null)
                return null;
            View shpc = inflater.Inflate(Resource.Layout.row_layout_size_option, null);

            TextView sizeLbl = shpc.FindViewById<TextView>(Resource.Id.sizeLbl);
            TextView priceLbl = shpc.FindViewById<TextView>(Resource.Id.priceLbl);
            Button addBtn = shpc.FindViewById<Button>(Resource.Id.addBtn);

            sizeLbl.Text = _option.Description;
            priceLbl.Text = _option.FormattedPrice;

            addBtn.Click += (sender, e) =>
            {
                // Any in-progress order item is replaced by a new one with empty AddOns and Sides
                // lists.
                Helper.OrderItem = new OrderItemModel()
                {
                    AddOns = new List<OrderItemModel>(),
                    Sides = new List<OrderItemModel>()
                };

                // Item data comes from Helper.LastSelectedMenuItem and the business id from
                // Helper.LastSelectedBusiness. Both must already be set, as the menu item taps
                // above do.
                Helper.OrderItem.Name = Helper.LastSelectedMenuItem.Name;
                Helper.OrderItem.ItemId = Helper.LastSelectedMenuItem.Id;
                Helper.OrderItem.IsAlcoholicBeverage = Helper.LastSelectedMenuItem.IsAlcoholicBeverage;
                Helper.OrderItem.RequiresId = Helper.LastSelectedMenuItem.RequiresId;
                Helper.OrderItem.StepAmount = Helper.LastSelectedMenuItem.StepAmount;
                Helper.OrderItem.MinQuantity = Helper.LastSelectedMenuItem.MinQuantity;
                Helper.OrderItem.MaxQuantity = Helper.LastSelectedMenuItem.MaxQuantity;
                Helper.OrderItem.MunTaxPct = Helper.LastSelectedMenuItem.MunTaxPct;
                Helper.OrderItem.StateTaxPct = Helper.LastSelectedMenuItem.StateTaxPct;
                Helper.OrderItem.TaxRule = Helper.LastSelectedMenuItem.TaxRule;
                // The option's price is converted to decimal, and the quantity starts at 1.
                Helper.OrderItem.Price = Convert.ToDecimal(_option.Price);
                Helper.OrderItem.PriceDesc = _option.Description;
                Helper.OrderItem.BusinessId = Helper.LastSelectedBusiness.Id;
                Helper.OrderItem.ItemImage = Helper.LastSelectedMenuItem.ImageUrl;
                Helper.OrderItem.Type = MenuItemType.regular;
                Helper.OrderItem.IsAddOn = false;
                Helper.OrderItem.Amount = 1;
                Helper.OrderItem.MunTaxPct = Helper.LastSelectedMenuItem.MunTaxPct;
                Helper.OrderItem.StateTaxPct = Helper.LastSelectedMenuItem.StateTaxPct;
                // The extras counters are reset to 0 and special instructions are cleared, so the
                // extras screen starts from the first step.
                Helper.CurReq = 0;
                Helper.CurSide = 0;
                Helper.CurAdd = 0;
                Helper.SpecialInstructions = "";





                Intent intent = new Intent(_context, typeof(Activities.User.ProcessExtrasActivity));
                StartActivity(intent);
            };


            return shpc;

        }
    }
    /// <summary>
    /// RecyclerView holder for a cart row. It looks up its subviews once, when constructed.
    /// optionsAdapter is not assigned here and is left to the code that binds the row.
    /// </summary>
    public class OrderItemsViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public TextView nameLbl { get; set; }
        public TextView descriptionLbl { get; set; }
        public TextView priceLbl { get; set; }
        public CustomImageViewAsync imageView { get; set; }
        public TextView amountLbl { get; set; }
        public AndroidX.RecyclerView.Widget.RecyclerView optionsLayout { get; set; }
        public CartItemOptionAdapter optionsAdapter;

        public OrderItemsViewHolder(View view) : base(view)
        {
            nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbl);
            descriptionLbl = view.FindViewById<TextView>(Resource.Id.descriptionLbl);
            priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
            amountLbl = view.FindViewById<TextView>(Resource.Id.amountLbl);
            imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.itemImage);
            // A nested RecyclerView that lists the options chosen for the cart item.
            optionsLayout = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.lstOptionsCart);
        }
    }
}
