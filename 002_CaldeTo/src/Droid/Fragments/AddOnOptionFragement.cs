/*
 * Shows one add-on option as a tappable row and toggles that option's entry in the shared
 * Helper.OrderItem.AddOns list. OnCreateView reads the list once to set the check mark, fills in
 * the labels and the image, and then attaches a click handler. Each tap either removes the
 * matching entry or adds a new one with Amount 1, and flips _selected so that the next tap does
 * the opposite.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using static CaldeTo.Core.Client.Models.MenuItem;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Extensions;

namespace CaldeTo.Droid.Fragments
{
    public class AddOnOptionFragement : Fragment
    {
        /// <summary>
        /// The option to display; it stays null when the parameterless constructor is used, and
        /// then no view is produced.
        /// </summary>
        Option _option;
        Android.Content.Context _context;
        /// <summary>
        /// Set from the order's add-ons list when the view is created.
        /// </summary>
        bool _selected;

        public AddOnOptionFragement()
        {
        }

        public AddOnOptionFragement(Option option, Android.Content.Context context)
        {
            this._option = option;
            this._context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // With no option there is nothing to bind, so the fragment is given no view.
            if (_option == null)
                return null;

            View view = inflater.Inflate(Resource.Layout.cell_add_on_items, null);
            TextView nameLbl = view.FindViewById<TextView>(Resource.Id.nameLbll);
            TextView descriptionLbl = view.FindViewById<TextView>(Resource.Id.descriptionLbl);
            TextView priceLbl = view.FindViewById<TextView>(Resource.Id.priceLbl);
            CustomImageViewAsync imageView = view.FindViewById<CustomImageViewAsync>(Resource.Id.imageView);
            CustomImageView check = view.FindViewById<CustomImageView>(Resource.Id.check);
            // An option counts as selected when any add-on's ItemId equals its MenuItemId.
            this._selected = Helper.OrderItem.AddOns.Any(i => i.ItemId == this._option.MenuItemId);
            check.Visibility = this._selected ? ViewStates.Visible : ViewStates.Invisible;

            nameLbl.Text = this._option.Name;
            descriptionLbl.Text = this._option.Description;
            // The "C" format uses the current culture's currency, so 2.5 appears as "$2.50" under
            // en-US.
            priceLbl.Text = this._option.Price.ToString("C");
            if (string.IsNullOrEmpty(this._option.ImageUrl))
            {
                // Gone removes the image's space from the layout instead of leaving a blank area.
                imageView.Visibility = ViewStates.Gone;
            }
            else
            {
                imageView.DataLocationUri = this._option.ImageUrl;
                ImageService.Instance.LoadUrl(this._option.ImageUrl).Into(imageView);
            }
            view.Clickable = true;
            view.Click += (object sender, System.EventArgs e) =>
            {

                if (this._selected)
                {
                    // Only the first add-on with this ItemId is removed, so any duplicates stay in
                    // the list.
                    OrderItemModel child = Helper.OrderItem.AddOns.Where(i => i.ItemId == this._option.MenuItemId).FirstOrDefault();
                    if (child != null)
                    {
                        check.Visibility = ViewStates.Invisible;
                        Helper.OrderItem.AddOns.Remove(child);
                    }
                }
                else
                {
                    // AssociatedItemId takes the current Helper.counterOrder value, which ties the
                    // add-on to that order item.
                    Helper.OrderItem.AddOns.Add(new OrderItemModel
                    {
                        Name = this._option.Name,
                        ItemId = this._option.MenuItemId,
                        Type = MenuItemType.addon,
                        IsAddOn = true,
                        Price = this._option.Price,
                        Amount = 1,
                        AssociatedItemId = Helper.counterOrder.ToString()
                    });
                    check.Visibility = ViewStates.Visible;
                }
                // The flag flips after either branch so that it tracks what the last tap did.
                this._selected = !this._selected;
            };

            return view;
        }


    }
}
