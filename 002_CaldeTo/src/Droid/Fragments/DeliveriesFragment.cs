/*
 * Shows one delivery request as a history row: the business name, desired time, confirmation code
 * and a status label coloured by state. When the data is present, it also shows the delivery
 * duration and a name and photo. Tapping the row stores the request in Helper.LastSelectedDelivery
 * and then opens DeliveryDetailsActivity; the intent carries no extras, so that shared field is
 * how the request reaches that screen. The order comes through the constructor, and without one no
 * view is built.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Helpers;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Transformations;

namespace CaldeTo.Droid.Fragments
{
    public class DeliveriesFragment
        : Fragment
    {
        /// <summary>
        /// Set only by the two-argument constructor; the parameterless constructor leaves it null.
        /// </summary>
        private DeliveryRequest _order;
        /// <summary>
        /// Used only as the context for the details Intent.
        /// </summary>
        Context _context;

        public DeliveriesFragment()
        {
        }

        public DeliveriesFragment(DeliveryRequest order, Context context)
        {
            _order = order;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // With no order, the fragment supplies no view.
            if (_order == null)
                return null;
            var v = inflater.Inflate(Resource.Layout.single_delivery_request_history_layout, null);

            var orderRoot = v.FindViewById<LinearLayout>(Resource.Id.orderRoot);
            var store = v.FindViewById<TextView>(Resource.Id.store);
            var confirmation = v.FindViewById<TextView>(Resource.Id.confirmation);
            var orderState = v.FindViewById<TextView>(Resource.Id.orderState);
            var deliveryTime = v.FindViewById<TextView>(Resource.Id.deliveryTime);
            var deliveredIn = v.FindViewById<TextView>(Resource.Id.deliveredIn);

            store.Text = _order.BusinessName;
            // DesiredDateTime may be unset; the time is left blank then.
            deliveryTime.Text = _order.DesiredDateTime.HasValue ? _order.DesiredDateTime.Value.ToShortDateString() + " " + _order.DesiredDateTime.Value.ToShortTimeString() : string.Empty;
            confirmation.Text = _order.ConfirmationCode;
            // OrderStatusConverter sets both the text and the colour of the status label.
            OrderStatusConverter(orderState, _order.OrderStatus);

            // "Delivered in" appears only once DeliveredDateTime has a value.
            // Formatter.GetDeliveryTimeDiff receives the desired time plus one hour, so a desired
            // 14:00 is passed as 15:00, followed by the actual delivery time. If DesiredDateTime
            // is unset, GetValueOrDefault gives DateTime.MinValue plus one hour.
            if (_order.DeliveredDateTime.HasValue)
            {
                deliveredIn.Visibility = ViewStates.Visible;
                deliveredIn.Text = Resources.GetString(Resource.String.delivered_in) + " " +
                Formatter.GetDeliveryTimeDiff(_order.DesiredDateTime.GetValueOrDefault().AddHours(1), _order.DeliveredDateTime.GetValueOrDefault());
            }
            // The customer name and picture are shown only when DriverName is non-empty; otherwise
            // these views keep the visibility set in the layout.
            if (!string.IsNullOrEmpty(_order.DriverName))
            {
                var customerName = v.FindViewById<TextView>(Resource.Id.customerName);
                var customerPic = v.FindViewById<CustomImageViewAsync>(Resource.Id.customerPic);

                customerName.Visibility = ViewStates.Visible;
                customerPic.Visibility = ViewStates.Visible;

                customerName.Text = _order.CustomerName;
                customerPic.DataLocationUri = _order.CustomerPic;

                // The picture is cropped to a circle, with a placeholder shown while loading;
                // DataLocationUri holds the same URL.
                ImageService.Instance.LoadUrl(_order.CustomerPic).LoadingPlaceholder("profile_placeholder").Transform(new CircleTransformation()).Into(customerPic);
            }

            orderRoot.Clickable = true;
            // LastSelectedDelivery must be set before StartActivity, because the details screen
            // gets the request only through that field.
            orderRoot.Click += (object sender, EventArgs e) =>
            {
                Core.Helpers.Helper.LastSelectedDelivery = _order;

                Intent intent = new Intent(_context, typeof(DeliveryDetailsActivity));
                StartActivity(intent);
            };

            return v;
        }

        /// <summary>
        /// Maps each OrderStatus to a string and colour on the label. Cancellation by the user, the
        /// business or an admin, and any unrecognised status, use darkRedButton; every other case,
        /// including AutoCanceled, uses primaryColor.
        /// </summary>
        private void OrderStatusConverter(TextView label, OrderStatus status)
        {
            switch (status)
            {
                case Core.Client.Enums.OrderStatus.Created:
                    label.Text = Resources.GetString(Resource.String.to_do);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.Placed:
                    label.Text = Resources.GetString(Resource.String.placed);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.InProcess:
                    label.Text = Resources.GetString(Resource.String.in_process);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.Preparing:
                    label.Text = Resources.GetString(Resource.String.preparing);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.EnRoute:
                    label.Text = Resources.GetString(Resource.String.on_the_way);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.Delivered:
                    label.Text = Resources.GetString(Resource.String.delivered);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.DeliveryFee:
                    label.Text = Resources.GetString(Resource.String.delivery_fee);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.Collected:
                    label.Text = Resources.GetString(Resource.String.collected);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.UserCancelled:
                    label.Text = Resources.GetString(Resource.String.canceled_by_you);
                    label.SetTextColor(Resources.GetColor(Resource.Color.darkRedButton));
                    break;
                case Core.Client.Enums.OrderStatus.BusinessCancelled:
                    label.Text = Resources.GetString(Resource.String.canceled_by_business);
                    label.SetTextColor(Resources.GetColor(Resource.Color.darkRedButton));
                    break;
                case Core.Client.Enums.OrderStatus.AdminCanceled:
                    label.Text = Resources.GetString(Resource.String.canceled_by);
                    label.SetTextColor(Resources.GetColor(Resource.Color.darkRedButton));
                    break;
                case Core.Client.Enums.OrderStatus.AutoCanceled:
                    label.Text = Resources.GetString(Resource.String.canceled);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.Disputing:
                    label.Text = Resources.GetString(Resource.String.under_dispute);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.Disputed:
                    label.Text = Resources.GetString(Resource.String.disputed);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                case Core.Client.Enums.OrderStatus.Refunded:
                    label.Text = Resources.GetString(Resource.String.refunded);
                    label.SetTextColor(Resources.GetColor(Resource.Color.primaryColor));
                    break;
                // Any value without a case of its own shows the unknown string in dark red.
                default:
                    label.Text = Resources.GetString(Resource.String.unknown);
                    label.SetTextColor(Resources.GetColor(Resource.Color.darkRedButton));
                    break;
            }
        }
    }
}
