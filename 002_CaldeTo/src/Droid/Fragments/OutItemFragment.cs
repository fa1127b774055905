/*
 * Builds one removable line for OutsActivity from an OrderItemModel, with the same fields as the
 * plain order-item line plus a visible remove icon. Tapping the icon opens a Yes/No list dialog.
 * Choosing Yes lowers the activity's _outCount by the item's amount and removes the item from the
 * activity's _items and from Core.Helpers.Helper.globalCartItemsList. It then calls Draw on the
 * activity. Because the fragment changes that activity's fields directly, it has to be built with
 * the OutsActivity that owns them.
 */
using System;
using Acr.UserDialogs;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Helpers;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Services;

namespace CaldeTo.Droid.Fragments
{
    public class OutItemFragment : Fragment
    {
        OrderItemModel _item;
        OutsActivity _context;

        public OutItemFragment()
        {
        }

        /// <summary>
        /// Takes OutsActivity rather than a general context because the remove handler reads and
        /// changes that activity's fields and calls its Draw.
        /// </summary>
        public OutItemFragment(OrderItemModel item, OutsActivity context)
        {
            _item = item;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            if (_item == null)
                return null;
            var view = inflater.Inflate(Resource.Layout.order_item_list_item, null);
            var title = view.FindViewById<TextView>(Resource.Id.productTitle_lbl);
            var descrip = view.FindViewById<TextView>(Resource.Id.productDescrip_lbl);
            var price = view.FindViewById<TextView>(Resource.Id.productPrice_lbl);
            var qtty = view.FindViewById<TextView>(Resource.Id.productQuantity_lbl);
            var itemImg = view.FindViewById<Helpers.CustomImageViewAsync>(Resource.Id.itemImg_img);
            var removeImg = view.FindViewById<Helpers.CustomImageView>(Resource.Id.remove_img);
            removeImg.Visibility = ViewStates.Visible;
            removeImg.Clickable = true;

            removeImg.Click += delegate
            {
                AndroidX.AppCompat.App.AlertDialog.Builder builder = new AndroidX.AppCompat.App.AlertDialog.Builder(_context);
                // A bold 18sp TextView with 10-pixel padding is used as the dialog title in place
                // of the builder's default title.
                TextView dialogTitle = new TextView(_context);
                dialogTitle.SetTypeface(dialogTitle.Typeface, TypefaceStyle.Bold);
                dialogTitle.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                dialogTitle.SetPadding(10, 10, 10, 10);

                dialogTitle.Text = Resources.GetString(Resource.String.Cart_RemoveMenuSecure);
                builder.SetCustomTitle(dialogTitle);

                // Yes comes first, so index 0 in the handler means Yes and every other choice
                // closes the dialog without changes.
                String[] options = { Resources.GetString(Resource.String.Yes), Resources.GetString(Resource.String.No) };
                builder.SetItems(options, async (sender, e) =>
                {
                    if (e.Which == 0)
                    {

                        // The count and both lists are updated before Draw, so the redraw runs on
                        // the new state. For example, an _outCount of 5 and an item amount of 2
                        // leave 3.
                        _context._outCount -= _item.Amount;
                        _context._items.Remove(_item);
                        Core.Helpers.Helper.globalCartItemsList.Remove(_item);
                        _context.Draw();
                    }
                });
                builder.Create().Show();
            };

            title.Text = _item.Name;
            descrip.Text = _item.Description;
            price.Text = _item.Price.ToString("C");
            qtty.Text = _item.Amount.ToString("0.#####");

            if (_item.HasRandomWeight)
            {
                // Appends the weight type to the quantity text for random-weight items.
                qtty.Text = $"{qtty.Text} {_item.WeightType}";
            }

            FFImageLoading.ImageService.Instance.LoadUrl(_item.ItemImage).LoadingPlaceholder("basket").Into(itemImg);
            itemImg.DataLocationUri = _item.ItemImage;

            var lReceipt = view.FindViewById<LinearLayout>(Resource.Id.orderLine_layout);
            // Here the offset is added to the id the layout already has, giving the resource id
            // plus the offset, for example plus 7. The counter then moves to 8.
            lReceipt.Id += Helpers.General.IdOffset;
            Helpers.General.IdOffset++;

            return view;
        }
    }
}
