using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The product grid of the menu screen: one tile (item_menu_items, SectionMenuItemViewHolder)
    /// per item of Items, with quick add and a tap that opens the item screen.
    /// </summary>
    public class ItemsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Replaced or appended to by the menu screen, which then notifies the adapter.
        /// </summary>
        public ObservableCollection<MenuItem> Items;

        /// <summary>
        /// When not empty, taps are also logged as search-result taps with this term.
        /// </summary>
        public string SearchTerm = "";

        Typeface _font;
        bool _versionIsBehind;
        MenuActivity _context;

        public ItemsAdapter(ObservableCollection<MenuItem> items, Typeface font, bool versionIsBehind, MenuActivity context)
        {
            Items = items;
            _font = font;
            _versionIsBehind = versionIsBehind;
            _context = context;
        }

        /// <summary>
        /// Inflates a tile and attaches its handlers once; they read the holder's current item.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_menu_items, parent, false);
            var vh = new SectionMenuItemViewHolder(itemView);

            vh.QuickAddBtn.Click += (sender, e) =>
            {
                LogSearchTap(vh.Item);
                DataServices.RegisterInteraction(InteractionType.ClickedOnQuickAddButton, new Dictionary<string, string> { { "BusinessName", Helper.LastSelectedBusiness.Name }, { "BusinessId", Helper.LastSelectedBusiness.Id }, { "ItemId", vh.Item.Id } }, null);
                _context.ShowItemAddPopup(vh.Item);
            };

            vh.itemContainer.Click += (sender, e) => OpenItem(vh);
            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var vh = holder as SectionMenuItemViewHolder;
                var item = Items[position];
                vh.Item = item;
                vh.itemContainer.Clickable = true;
                vh.ViewAllMask.Visibility = ViewStates.Gone;

                vh.brandLbl.Text = item.Brand;
                vh.nameLbl.Text = item.Name + " " + item.Description;
                vh.itemImage.DataLocationUri = item.ImageUrl;
                ImageService.Instance.LoadUrl(item.ImageUrl).DownSample(MainApplication.ScreenWidth / 2).LoadingPlaceholder("basket").Into(vh.itemImage);

                vh.priceLbl.Text = item.ItemPricings[0].FormattedPrice;
                // During a promotion the second label shows the regular price struck through.
                if (item.PromoStartDate.ToAstTime() <= DateTime.Now && item.PromoEndDate.ToAstTime() >= DateTime.Now)
                {
                    vh.promoPriceLbl.Text = item.ItemPricings[0].RegularPrice.ToString("C");
                    vh.promoPriceLbl.PaintFlags = PaintFlags.StrikeThruText;
                }
                else
                {
                    vh.promoPriceLbl.Text = " ";
                }

                if (item.HasRandomWeight)
                {
                    var unit = item.WeightType.ToString();
                    if (item.WeightType == RandomWeightType.Unit)
                    {
                        unit = Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? "EA" : "CU";
                    }
                    vh.promoPriceLbl.Text += "/" + unit;
                    vh.priceLbl.Text += "/" + unit;
                }

                vh.QuickAddBtn.Typeface = _font;
                vh.QuickAddBtn.Text = FontAwesome.FAPlus;
                // Unavailable items cannot be quick-added and show the mask instead.
                vh.QuickAddBtn.Visibility = item.IsAvailable ? ViewStates.Visible : ViewStates.Gone;
                vh.mask.Visibility = item.IsAvailable ? ViewStates.Gone : ViewStates.Visible;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        public override int ItemCount => Items.Count;

        /// <summary>
        /// Opens the item screen for the tile's item; a second tap within a second is ignored.
        /// </summary>
        void OpenItem(SectionMenuItemViewHolder vh)
        {
            try
            {
                if (!Helper.HasInternetConnectivity)
                {
                    _context.Toast(Resource.String.NotConnectedToNetwork, ToastType.Error);
                    return;
                }

                if (!vh.Item.IsAvailable)
                {
                    _context.Toast(Resource.String.unavailableItem, ToastType.Error);
                    return;
                }

                if (vh.Clicked)
                    return;
                vh.Clicked = true;

                // The item screen reads the item from this static.
                Helper.LastSelectedMenuItem = vh.Item;
                var interaction = new MenuItemInteraction
                {
                    Type = InteractionType.Click,
                    MenuItemId = vh.Item.Id
                };
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(interaction));
                    }
                    catch (Exception)
                    {
                    }
                });

                var timer = new GeneralTimer(1000, 1000);
                timer.Finish += () =>
                {
                    vh.Clicked = false;
                    return true;
                };
                timer.Start();

                LogSearchTap(vh.Item);
                _context.StartActivity(new Intent(_context, typeof(MenuItemActivity)));
            }
            catch (Exception ex)
            {
                vh.Clicked = false;
                Crashes.TrackError(ex);
            }
        }

        void LogSearchTap(MenuItem item)
        {
            if (!string.IsNullOrEmpty(SearchTerm))
            {
                DataServices.RegisterInteraction(InteractionType.MenuSearchItemDetailsClicked, new Dictionary<string, string> { { "BusinessName", Helper.LastSelectedBusiness.Name }, { "BusinessId", Helper.LastSelectedBusiness.Id }, { "SearchTerm", SearchTerm.Trim().ToUpper() } }, item.Id);
            }
        }
    }
}
