/*
 * Builds one deli menu row from a MenuItem and handles its tap. A tap on an available item logs a
 * click interaction in the background, stores the item in Helper.LastSelectedMenuItem and starts
 * DeliMenuItemActivity. A local flag drops further taps until a timer on a pool thread clears it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Work;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Fragments
{
    /// <summary>
    /// One item of a deli menu section (DeliFoodView_Item2): name, description, price and picture.
    /// A tap opens the deli item screen for it.
    /// </summary>
    public class RegularItemFragment : Fragment
    {
        /// <summary>
        /// Null when Android builds the fragment with the empty constructor.
        /// </summary>
        MenuItem _item;
        SyvatorActivity _context;

        /// <summary>
        /// For Android's own re-creation; with no item, OnCreateView returns null.
        /// </summary>
        public RegularItemFragment()
        {
        }

        public RegularItemFragment(MenuItem item, SyvatorActivity context)
        {
            _item = item;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // No item means no view, so a re-created fragment stays blank.
            if (_item == null)
                return null;
            // Inflated without a parent; the fragment host attaches it.
            var view = inflater.Inflate(Resource.Layout.DeliFoodView_Item2, null);
            try
            {
                var itemContainer = view.FindViewById<RelativeLayout>(Resource.Id.relative_deliItem);
                var nameLbl = view.FindViewById<TextView>(Resource.Id.DeliFoodItemNameText);
                var descriptionLbl = view.FindViewById<TextView>(Resource.Id.DeliFoodItemDescriptionText);
                var priceLbl = view.FindViewById<TextView>(Resource.Id.DeliFoodItemPriceText);
                var itemImage = view.FindViewById<CustomImageViewAsync>(Resource.Id.DeliFoodItemImage);

                nameLbl.Text = (_item.Brand + " " + _item.Name).Trim();
                descriptionLbl.Text = _item.Description;
                // The section adds only items that have a pricing.
                priceLbl.Text = _item.ItemPricings[0].Price.ToString("C");
                itemImage.DataLocationUri = _item.ImageUrl;
                ImageService.Instance.LoadUrl(_item.ImageUrl).LoadingPlaceholder("basket", ImageSource.Filepath).Into(itemImage);

                // Per-view debounce flag, captured by both the tap handler and the reset task.
                bool clicked = false;
                itemContainer.Click += (sender, e) =>
                {
                    // Checked before the debounce, so every tap on an unavailable item shows the
                    // toast.
                    if (!_item.IsAvailable)
                    {
                        _context.Toast(Resource.String.menuItemNotAvailable, ToastType.Error);
                        return;
                    }

                    if (clicked)
                        return;
                    clicked = true;

                    // The click is logged fire-and-forget on a pool thread; any failure is
                    // swallowed so navigation never waits or fails because of it.
                    var interaction = new MenuItemInteraction
                    {
                        MenuItemId = _item.Id,
                        Type = InteractionType.Click
                    };
                    Task.Run(async () =>
                    {
                        try
                        {
                            await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(interaction));
                        }
                        catch (Exception)
                        {
                        }
                    });

                    // The deli item screen reads the item from this static.
                    Helper.LastSelectedMenuItem = _item;
                    _context.StartActivity(new Intent(_context, typeof(DeliMenuItemActivity)));

                    // A second tap within a second is ignored.
                    Task.Run(() =>
                    {
                        // Sleeps a pool thread, not the UI thread, before reopening the row to
                        // taps.
                        Thread.Sleep(1000);
                        clicked = false;
                    });
                };
            }
            catch (Exception ex)
            {
                // A failure while binding is reported, and the view is returned with whatever was
                // already set.
                Crashes.TrackError(ex);
            }
            return view;
        }
    }
}
