/*
 * Fills order rows of a RecyclerView from either a given collection or the shared
 * Helper.globalOrdersList. OnCreateViewHolder inflates one layout for every row, and
 * OnBindViewHolder fills it with the order at that position: name, business, status text, service
 * icon, date and time, total, a friend icon and a payment image. OrderStatusString turns each
 * OrderStatus into a string resource. At the end of each bind the holder is given the position,
 * the activity and the list it was read from. Any exception during a bind is reported to App
 * Center Crashes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using FFImageLoading;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Binds each row of the order list to Helper.globalOrdersList, or to the list the screen gives.
    /// The list is read at bind time, so the owner must call a notify method after changing it, or
    /// rows and ItemCount will disagree.
    /// </summary>
    public class OrdersAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Supplies the FontAwesome typeface and the string resources for status text.
        /// </summary>
        SyvatorActivity _context;
        /// <summary>
        /// Stays null when the one-argument constructor is used, which makes Orders fall back to
        /// Helper.globalOrdersList.
        /// </summary>
        ObservableCollection<Order> _orders;
        public OrdersAdapter(SyvatorActivity context)
        {
            this._context = context;
        }

        /// <summary>
        /// Shows the given orders instead of Helper.globalOrdersList.
        /// </summary>
        public OrdersAdapter(SyvatorActivity context, ObservableCollection<Order> orders) : this(context)
        {
            _orders = orders;
        }

        /// <summary>
        /// The orders the rows show; Helper.globalOrdersList is read anew each time, as it can be
        /// replaced.
        /// </summary>
        IList<Order> Orders => _orders ?? Helper.globalOrdersList;

        /// <summary>
        /// Every row uses cell_order, so viewType is ignored.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_order, parent, false);

            OrderViewHolder vh = new OrderViewHolder(view);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                var productHolder = holder as OrderViewHolder;
                // When position is past the end of Orders, a new Order with default fields is
                // bound rather than indexing out of range.
                Order order = new Order();

                if (position < Orders.Count)
                {
                    order = Orders[position];
                }

                // An empty or null FriendlyName falls back to the confirmation code.
                productHolder.orderNameLbl.Text = (!string.IsNullOrEmpty(order.FriendlyName) ? order.FriendlyName : order.ConfirmationCode);
                productHolder.storeNameLbl.Text = order.BusinessName;
                productHolder.orderStatusLbl.Text = OrderStatusString(order.Status);

                // Only OrderType.Pickup shows the takeout thumbnail; every other type shows the
                // delivery one.
                productHolder.serviceImage.SetImageResource(order.Type == OrderType.Pickup ? Resource.Drawable.thumb_takeout : Resource.Drawable.thumb_delivery);

                // The time shown is one hour after the converted DesiredDateTime. For example,
                // 14:30 after ToAstTime shows the short date and 15:30 in the current culture's
                // short time format.
                productHolder.orderDateLbl.Text = order.DesiredDateTime.ToAstTime().ToShortDateString() + " " + order.DesiredDateTime.ToAstTime().AddHours(1).ToShortTimeString();
                // "C" formats the total as currency for the current culture, for example 12.5 as
                // $12.50 under en-US.
                productHolder.priceLbl.Text = order.OrderTotal.ToString("C");

                productHolder.friendIcon.Typeface = _context.FontAwesomeFont;

                // The icon shows when FriendId is neither "Lg" nor the current profile's Id. A
                // null FriendId differs from both and so also shows it. Visibility is set in both
                // branches so that a recycled holder never keeps the last row's state.
                if(order.FriendId != "Lg" && order.FriendId != Helper._fenvolixService.CurrentState.Profile.Id)
                {
                    productHolder.friendIcon.Visibility = ViewStates.Visible;
                    productHolder.friendIcon.Text = FontAwesome.FAUsers;
                }
                else
                {
                    productHolder.friendIcon.Visibility = ViewStates.Gone;
                }

                // A saved payment option shows its image loaded from PaymentImageUrl. Otherwise
                // the image comes from PaymentType, and any type not listed falls to the card
                // brand.
                if (!string.IsNullOrEmpty(order.PaymentOptionId))
                {
                    ImageService.Instance.LoadUrl(order.PaymentImageUrl).Into(productHolder.paymentImage);
                }
                else
                {
                    if (order.PaymentType == PaymentType.Cash)
                    {
                        productHolder.paymentImage.SetImageResource(Resource.Drawable.cards_cash);
                    }
                    else if (order.PaymentType == PaymentType.Visa)
                    {
                        productHolder.paymentImage.SetImageResource(Resource.Drawable.cards_generic);
                    }
                    else if (order.PaymentType == PaymentType.Paypal)
                    {
                        productHolder.paymentImage.SetImageResource(Resource.Drawable.cards_paypal);
                    }
                    else if (order.PaymentType == PaymentType.Benefits)
                    {
                        productHolder.paymentImage.SetImageResource(Resource.Drawable.econobenefits_payment);
                    }
                    else
                    {
                        // The match is exact and case-sensitive: "Visa" picks cards_visa, but
                        // "VISA" or an unlisted brand reaches default and sets no image.
                        switch (order.Brand)
                        {
                            case "Visa":
                                productHolder.paymentImage.SetImageResource(Resource.Drawable.cards_visa);
                                break;
                            case "MasterCard":
                                productHolder.paymentImage.SetImageResource(Resource.Drawable.cards_mastercard);
                                break;
                            case "American Express":
                                productHolder.paymentImage.SetImageResource(Resource.Drawable.cards_amex);
                                break;
                            case "Diners Club":
                                productHolder.paymentImage.SetImageResource(Resource.Drawable.cards_diners);
                                break;
                            case "Discover":
                                productHolder.paymentImage.SetImageResource(Resource.Drawable.cards_discover);
                                break;
                            default:
                                break;
                        }
                    }
                }

                // The holder gets the list read at this bind, so it and the row refer to the same
                // collection even if Helper.globalOrdersList is later replaced.
                productHolder.orderContainer.Clickable = true;
                productHolder.position = position;
                productHolder._context = _context;
                productHolder.orders = Orders;
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Maps each listed status to its own string resource. The default covers any other value,
        /// such as an integer cast to OrderStatus outside its named members, and shows
        /// order_unknown.
        /// </summary>
        string OrderStatusString(OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.Settled:
                    return _context.Resources.GetString(Resource.String.order_settled);
                case OrderStatus.Delivered:
                    return _context.Resources.GetString(Resource.String.order_delivered);
                case OrderStatus.Completed:
                    return _context.Resources.GetString(Resource.String.order_completed);
                case OrderStatus.Submitted:
                    return _context.Resources.GetString(Resource.String.order_submitted);
                case OrderStatus.Ok:
                    return _context.Resources.GetString(Resource.String.order_accepted);
                case OrderStatus.NotPaid:
                    return _context.Resources.GetString(Resource.String.order_not_paid);
                case OrderStatus.Cancelled:
                    return _context.Resources.GetString(Resource.String.order_rejected);
                case OrderStatus.WaitOk:
                    return _context.Resources.GetString(Resource.String.order_waiting);
                case OrderStatus.InProcess:
                    return _context.Resources.GetString(Resource.String.order_in_process);
                case OrderStatus.InTransit:
                    return _context.Resources.GetString(Resource.String.order_on_its_way);
                case OrderStatus.Ready:
                    return _context.Resources.GetString(Resource.String.order_ready);
                case OrderStatus.UserCancelled:
                    return _context.Resources.GetString(Resource.String.order_canceled);
                case OrderStatus.OutOfStock:
                    return _context.Resources.GetString(Resource.String.order_out_of_stock);
                case OrderStatus.DidntShow:
                    return _context.Resources.GetString(Resource.String.order_absent);
                case OrderStatus.PickedUp:
                    return _context.Resources.GetString(Resource.String.order_picked_up);
                case OrderStatus.Prepared:
                    return _context.Resources.GetString(Resource.String.order_preparing);
                case OrderStatus.EnRoute:
                    return _context.Resources.GetString(Resource.String.order_en_route);
                case OrderStatus.Erroneous:
                    return _context.Resources.GetString(Resource.String.order_erroneous);
                case OrderStatus.Restless:
                    return _context.Resources.GetString(Resource.String.order_restless);
                case OrderStatus.Delayed:
                    return _context.Resources.GetString(Resource.String.order_delayed);
                case OrderStatus.Paid:
                    return _context.Resources.GetString(Resource.String.order_paid);
                case OrderStatus.WaitingForPayment:
                    return _context.Resources.GetString(Resource.String.order_on_hold);
                case OrderStatus.PaymentDeclined:
                    return _context.Resources.GetString(Resource.String.order_payment_declined);
                case OrderStatus.Refunded:
                    return _context.Resources.GetString(Resource.String.order_refunded);
                case OrderStatus.PartiallyPaid:
                    return _context.Resources.GetString(Resource.String.order_partially_paid);
                case OrderStatus.Scheduled:
                    return _context.Resources.GetString(Resource.String.order_scheduled);
                case OrderStatus.ConsumptionInProcess:
                    return _context.Resources.GetString(Resource.String.order_consumption_in_process);
                case OrderStatus.PaymentOptionNotValid:
                    return _context.Resources.GetString(Resource.String.order_payment_option_not_valid);
                case OrderStatus.AllConsumptionsRecorded:
                    return _context.Resources.GetString(Resource.String.order_consumption_recorded);
                case OrderStatus.ConsumptionError:
                    return _context.Resources.GetString(Resource.String.order_consumption_error);
                default:
                    return _context.Resources.GetString(Resource.String.order_unknown);
            }
        }
        /// <summary>
        /// Reads the list on every call, so its count must match what was last notified.
        /// </summary>
        public override int ItemCount { get { return Orders.Count; } }
    }
}
