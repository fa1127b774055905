/*
 * Builds one row of the user's order list from the Order passed to the constructor, showing the
 * business name, the desired date and time, the confirmation code and a colored status label.
 * Delivery orders with a named driver also show the driver's name and a circular photo. Tapping
 * the row stores the order in Helper.LastSelectedOrder and starts OrderDetailsActivity with an
 * intent that carries no data. OrderStatusConverter maps each OrderStatus to a string resource and
 * a text color. It reads the fragment's Resources, so it can only run while the fragment is
 * attached.
 */
using System;
using Acr.UserDialogs;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Transformations;
using CaldeTo.Core.Helpers;
using CaldeTo.Core.Client.Services;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Droid.Activities.User;
using Android.Graphics;

namespace CaldeTo.Droid.Fragments
{
    public class OrderFragement : Fragment
    {
        Order _order;
        Android.Content.Context _context;

        public OrderFragement()
        {
        }

        /// <summary>
        /// Supplies the order to show. With the parameterless constructor _order stays null and
        /// OnCreateView returns no view.
        /// </summary>
        public OrderFragement(Order order, Android.Content.Context context)
        {
            _order = order;
            _context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            // Without an order the fragment contributes no view at all instead of an empty row.
            if (_order == null)
                return null;
            // Inflated without a parent, so the root's layout parameters are not applied here and
            // the host attaches the returned view.
            var view = inflater.Inflate(Resource.Layout.order_list_item_v4, null);
            var layout = view.FindViewById<LinearLayout>(Resource.Id.order_panel_ll);
            var businessName = view.FindViewById<TextView>(Resource.Id.businessName_lbl);
            var date = view.FindViewById<TextView>(Resource.Id.date_lbl);
            var confirmCode = view.FindViewById<TextView>(Resource.Id.confirmation_lbl);
            var status = view.FindViewById<TextView>(Resource.Id.status_lbl);
            businessName.Text = _order.BusinessName;

            // ToAstTime is applied separately for the date and the time parts. The two parts are
            // then joined by one space in the current culture's short formats.
            date.Text = $"{_order.DesiredDateTime.ToAstTime().ToShortDateString()} {_order.DesiredDateTime.ToAstTime().ToShortTimeString()}";
            confirmCode.Text = _order.ConfirmationCode;

            // Sets both the text and the color of the status label in one call, so each status
            // keeps its label and color together.
            OrderStatusConverter(status, _order.Status);

            // The driver label and image are made visible only here, for delivery orders whose
            // DriverName is not empty. Every other order leaves them as the layout defines them.
            if (_order.Type == OrderType.Delivery && !String.IsNullOrEmpty(_order.DriverName))
            {
                var driverLbl = view.FindViewById<TextView>(Resource.Id.driver_lbl);
                var driverImg = view.FindViewById<CustomImageViewAsync>(Resource.Id.driverImg_img);
                driverLbl.Visibility = ViewStates.Visible;
                driverImg.Visibility = ViewStates.Visible;

                driverLbl.Text = _order.DriverName;

                // The URL is stored on the view and also loaded into it. The load runs
                // asynchronously and crops the picture to a circle.
                driverImg.DataLocationUri = _order.DriverPic;
                ImageService.Instance.LoadUrl(_order.DriverPic).Transform(new CircleTransformation()).Into(driverImg);
            }

            layout.Clickable = true;
            layout.Click += (sender, e) =>
            {
                // The shared field is the only hand-over of the chosen order, because the intent
                // below has no extras.
                Helper.LastSelectedOrder = _order;
                Android.Content.Intent intent = new Android.Content.Intent(_context, typeof(OrderDetailsActivity));
                // Uses the fragment's own StartActivity, which needs the fragment to be attached
                // to an activity when the tap happens.
                StartActivity(intent);
            };

            return view;
        }

        /// <summary>
        /// Writes a localized status text and a color onto the given label and returns nothing.
        /// Every branch sets both properties, so a reused label never keeps a previous status's
        /// color.
        /// </summary>
        private void OrderStatusConverter(TextView label, OrderStatus status)
        {
            // Most statuses use primaryAndroid. Failed, Voided, Delivering,
            // AwaitingCollectionFund, AwaitingForBusinessProcess,
            // WaitingBusinessAcceptEbtTransaction and the fallback use grey. A status with no case
            // here shows the unknown text.
            switch (status)
            {
                case OrderStatus.Accepted:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusAccepted);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Approved:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusApproved);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.AwaitingPickUp:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusAwaitingPickUp);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Cancelled:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusCancelled);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Captured:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusCaptured);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Confirmed:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusConfirmed);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Completed:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusCompleted);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Expired:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusExpired);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                // Grey, like the other five listed statuses and the fallback.
                case OrderStatus.Failed:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusFailed);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.grey));
                    break;
                case OrderStatus.Pending:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusPending);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Purchased:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusPurchased);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Printed:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusPrinted);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.PickedUp:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusPickedUp);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Prepared:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusPrepared);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.PreparingOrder:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusPreparingOrder);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Voided:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusVoided);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.grey));
                    break;
                case OrderStatus.PartialPurchase:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusPartialPurchase);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Delivering:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusDelivering);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.grey));
                    break;
                case OrderStatus.Delivered:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusDelivered);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.AwaitingCollectionFund:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusAwaitingCollectionFund);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.grey));
                    break;
                case OrderStatus.AwaitingForBusinessProcess:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusAwaitingForBusinessProcess);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.grey));
                    break;
                case OrderStatus.RushAdded:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusRushAdded);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.Ready:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusReady);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                // These two EBT statuses use string resources whose names contain an underscore
                // after OrderStatus, unlike the other cases.
                case OrderStatus.LoadingEbtFund:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatus_LoadingEbtFund);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.primaryAndroid));
                    break;
                case OrderStatus.WaitingBusinessAcceptEbtTransaction:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatus_WaitingBusinessAcceptEbtTransaction);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.grey));
                    break;
                // Any status value without its own case ends here and shows the unknown-status
                // text in grey.
                default:
                    label.Text = this.Resources.GetString(Resource.String.OrderStatusUnKnown);
                    label.SetTextColor(this.Resources.GetColor(Resource.Color.grey));
                    break;
            }
        }
    }
}
