/*
 * Builds one row of an EBT order list from the Order passed to the constructor, showing the
 * payment name and logo, the customer, the desired date and time and the confirmation code. The
 * payment logo is loaded from a URL when the order has a payment option id. Otherwise family-card
 * payments get a built-in logo. Tapping the row stores the order in Helper.LastSelectedOrder and
 * opens EbtOrderActivity through the stored context.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using CaldeTo.Core.Helpers;
using CaldeTo.Core.Client.Enums;
using FFImageLoading;

namespace CaldeTo.Droid.Fragments
{
    public class EbtOrderFragement : Fragment
    {
        Order _order;
        Android.Content.Context _context;

        public EbtOrderFragement()
        {
        }

        /// <summary>
        /// Both values are needed: the order to render the row and the context to start the
        /// activity. The parameterless constructor leaves both null, so no view is produced.
        /// </summary>
        public EbtOrderFragement(Order order, Android.Content.Context context)
        {
            _order = order;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            if (_order == null)
                return null;
            var view = inflater.Inflate(Resource.Layout.ebt_order_list_item, null);
            var layout = view.FindViewById<LinearLayout>(Resource.Id.order_panel_ll);
            var date = view.FindViewById<TextView>(Resource.Id.date_lbl);
            var confirmCode = view.FindViewById<TextView>(Resource.Id.confirmation_lbl);
            var customerName = view.FindViewById<TextView>(Resource.Id.customer_lbl);
            var paymentImg = view.FindViewById<CustomImageViewAsync>(Resource.Id.payment_img);
            var paymentName = view.FindViewById<TextView>(Resource.Id.paymentName_lbl);

            paymentImg.Visibility = ViewStates.Visible;
            paymentName.Visibility = ViewStates.Visible;

            // The order's own payment name is used unless the family-card branch below replaces
            // it. A family order that has a payment option id keeps its own name and URL image.
            String ebtName = _order.PaymentName;
            if (!String.IsNullOrEmpty(_order.PaymentOptionId))
            {
                ImageService.Instance.LoadUrl(_order.PaymentImageUrl).Into(paymentImg);
            }
            else
            {
                if (_order.PaymentType == PaymentType.Family)
                {
                    paymentImg.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.logo_familytree));
                    ebtName = "Tarjeta de la Familia";
                }
            }

            paymentName.Text = ebtName;
            // Falls back to the pick-up name only when the customer name is null or empty.
            customerName.Text = String.IsNullOrEmpty(_order.CustomerName) ? _order.PickUpName : _order.CustomerName;

            date.Text = $"{_order.DesiredDateTime.ToAstTime().ToShortDateString()} {_order.DesiredDateTime.ToAstTime().ToShortTimeString()}";
            confirmCode.Text = _order.ConfirmationCode;

            layout.Clickable = true;
            layout.Click += (sender, e) =>
            {
                // The intent carries no data, so the chosen order reaches the next screen only
                // through this shared field.
                Helper.LastSelectedOrder = _order;
                Android.Content.Intent intent = new Android.Content.Intent(_context, typeof(EbtOrderActivity));
                _context.StartActivity(intent);
            };

            return view;
        }
    }
}
