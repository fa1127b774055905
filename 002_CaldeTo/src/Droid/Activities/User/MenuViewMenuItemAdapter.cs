/*
 * Binds menu items into a horizontal RecyclerView; MenuItemActivity uses it for related items.
 * OnCreateViewHolder inflates item_widethumb_item into a MenuViewMenuItemViewHolder.
 * OnBindViewHolder fills its labels, image, struck-through promo price, weight suffix and
 * unavailable mask, then attaches a click handler. The handler stores the item in
 * Helper.LastSelectedMenuItem and starts MenuItemActivity. The holder keeps the handler and the
 * bound item so that a recycled row drops its old handler and opens only the item it now shows.
 */
using System;
using System.Text;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using System.Collections.ObjectModel;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Activities.User;
using Android.Graphics;
using CaldeTo.Core.Data;
using Microsoft.AppCenter.Crashes;
using CaldeTo.Droid.Helpers;
using CaldeTo.Core.Helpers;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android;
using FFImageLoading.Transformations;
using RoundedCornersTransformation = FFImageLoading.Transformations.RoundedCornersTransformation;
using FFImageLoading;
using static CaldeTo.Droid.TabPagerAdapter;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Services;
using CaldeTo.Core.Client;


namespace CaldeTo.Droid.Activities.User {
    public class MenuViewMenuItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Per-row flag that blocks repeat taps while a detail screen is being opened.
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
        public EventHandler ContainerHandler;
        /// <summary>
        /// The item currently bound to this row. The click handler reads it at tap time.
        /// </summary>
        public MenuItem Item;
        public TextView ViewAllMask;

        public MenuViewMenuItemViewHolder(View view) : base(view)
        {
            this.QuickAddBtn = view.FindViewById<TextView>(Resource.Id.QuickAddBtn);
            this.nameLbl = view.FindViewById<TextView>(Resource.Id.NameLbl);
            this.brandLbl = view.FindViewById<TextView>(Resource.Id.BrandLbl);
            this.priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
            this.promoPriceLbl = view.FindViewById<TextView>(Resource.Id.promoPriceLbl);
            this.itemImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.itemImage);
            this.itemContainer = view.FindViewById<RelativeLayout>(Resource.Id.itemContainer);
            this.mask = view.FindViewById<TextView>(Resource.Id.mask);
            this.ViewAllMask = view.FindViewById<TextView>(Resource.Id.ViewAllMask);
        }
    }
    public class MenuItemMenuItemAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The collection being shown. ItemCount returns its size, or 0 when it is null.
        /// </summary>
        private ObservableCollection<MenuItem> Items;
        private Typeface _font;
        private bool _versionIsBehind;
        /// <summary>
        /// The hosting activity, used to inflate views, show toasts, read strings and start the
        /// detail activity.
        /// </summary>
        private SyvatorActivity _context;

        public MenuItemMenuItemAdapter(ObservableCollection<MenuItem> items, Typeface font, bool versionIsBehind, SyvatorActivity context) {
            this.Items = items;
            this._font = font;
            this._versionIsBehind = versionIsBehind;
            this._context = context;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                Inflate(Resource.Layout.item_widethumb_item, parent, false);

            MenuViewMenuItemViewHolder vh = new MenuViewMenuItemViewHolder(itemView);
            return vh;
        }

        // Replace the contents of a view (invoked by the layout manager)
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            try {
                // Positions past the end of the collection are ignored and leave the row
                // unchanged.
                if (position >= Items.Count) {
                    return;
                }
                // Replace the contents of the view with that element
                MenuViewMenuItemViewHolder vh = holder as MenuViewMenuItemViewHolder;
                CaldeTo.Core.Client.Models.MenuItem item = this.Items[position];

                // The as-cast yields null for a holder of another type, so such rows are skipped.
                if (vh == null || item == null) {
                    return;
                }

                vh.Item = item;
                vh.brandLbl.Text = item.Brand;
                vh.nameLbl.Text = item.Name + " " + item.Description;
                vh.itemImage.DataLocationUri = item.ImageUrl;

                // Images are downsampled to a third of the screen width, for example 360 pixels on
                // a 1080-pixel screen, with "basket" as the placeholder.
                FFImageLoading.ImageService.Instance.LoadUrl(item.ImageUrl)
                    .DownSample(MainApplication.ScreenWidth / 3)
                    .LoadingPlaceholder("basket")
                    .Into(vh.itemImage);

                // Quick add is always hidden in this list.
                vh.QuickAddBtn.Visibility = ViewStates.Gone;

                vh.priceLbl.Text = item.ItemPricings[0].FormattedPrice;



                // Both promo bounds are inclusive. Inside the window, promoPriceLbl shows the
                // first pricing's RegularPrice as current-culture currency with strike-through,
                // beside priceLbl's FormattedPrice. Outside it, the label is hidden.
                if (item.PromoStartDate.ToAstTime() <= DateTime.Now && item.PromoEndDate.ToAstTime() >= DateTime.Now) {
                    vh.promoPriceLbl.Text = item.ItemPricings[0].RegularPrice.ToString("C");
                    vh.promoPriceLbl.PaintFlags = PaintFlags.StrikeThruText;
                    vh.promoPriceLbl.Visibility = ViewStates.Visible;
                }else {
                    vh.promoPriceLbl.Visibility = ViewStates.Gone;

                }
                

                // The suffix is appended to both labels even when the promo label is hidden. Unit
                // maps to "EA" or "CU" by profile language, as on the detail screen.
                if (item.HasRandomWeight) {
                    string weight = item.WeightType.ToString();
                    if (item.WeightType == RandomWeightType.Unit) {
                        weight = CaldeTo.Core.Helpers.Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU";
                    }
                    vh.promoPriceLbl.Text += "/" + weight;
                    vh.priceLbl.Text += "/" + weight;
                }

                // Unavailable items show the mask over the row, and their click is refused below.
                if (item.IsAvailable) {
                    vh.mask.Visibility = ViewStates.Gone;
                }else {
                    vh.mask.Visibility = ViewStates.Visible;

                }

                vh.itemContainer.Clickable = true;
                // The previous bind's handler is removed first. The handler reads vh.Item, so it
                // opens the currently bound item.
                if (vh.ContainerHandler != null)
                    vh.itemContainer.Click -= vh.ContainerHandler;
                // Checks run in order: connectivity, then availability, then the debounce flag.
                // Only a tap that passes all three sets the shared selection and starts a new
                // MenuItemActivity.
                vh.ContainerHandler = (object sender, EventArgs e) => {
                    try {
                        if (!CaldeTo.Core.Helpers.Helper.HasInternetConnectivity) {
                            View nointernetbar = _context.LayoutInflater.Inflate(Resource.Layout.nointernetbar, null);
                            _context.Toast(_context.Resources.GetString(Resource.String.GlobalNoInternetErrorMessage), ToastType.Error);
                            return;
                        }
                        if (!vh.Item.IsAvailable) {
                            View nointernetbar = _context.LayoutInflater.Inflate(Resource.Layout.nointernetbar, null);
                            _context.Toast(_context.Resources.GetString(Resource.String.UnAvailableItemError), ToastType.Error);
                            return;
                        }

                        if (vh.Clicked) {
                            return;
                        }
                        vh.Clicked = true;

                        // MenuItemActivity reads this shared value in its OnCreate, so it must be
                        // set before the activity starts.
                        CaldeTo.Core.Helpers.Helper.LastSelectedMenuItem = vh.Item;
                        Intent intent = new Intent((Android.Content.Context)_context, typeof(MenuItemActivity));
                        _context.StartActivity(intent);

                        // Clears Clicked when the GeneralTimer, created with 1000 and 1000,
                        // finishes, re-enabling taps on this row.
                        GeneralTimer _timer = new GeneralTimer(1000, 1000);
                        _timer.Finish += delegate () {
                            vh.Clicked = false;
                            return true;
                        };
                        _timer.Start();
                    } catch (System.Exception error) {
                        Crashes.TrackError(error);
                        // Resetting the flag on failure keeps a failed tap from blocking all later
                        // taps on this row.
                        vh.Clicked = false;
                    }
                };
                vh.itemContainer.Click += vh.ContainerHandler;
            } catch (Exception error) {
                Crashes.TrackError(error);
            }
        }
        

        public override int ItemCount {
            get {
                if (this.Items != null) {
                    return (this.Items.Count);
                }

                return 0;

            }
        }

    }
}
