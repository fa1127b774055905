/*
 * Builds one read-only row that summarises an order for an analytics list. OnCreateView fills the
 * customer, date, payment method, confirmation code, service type, total and status labels from
 * the Order passed in. The payment label and icon are chosen first by PaymentType and then, for
 * any other type, by the card brand string. OrderStatusConverter then maps the status enum to a
 * localized string resource. The activity supplies the Font Awesome typeface that the icon glyphs
 * need.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Helpers;

namespace CaldeTo.Droid.Fragments
{
    public class AnalyticsOrderFragment : Fragment
    {
        /// <summary>
        /// The order shown; it is null when the parameterless constructor is used, and then no view
        /// is created.
        /// </summary>
        Order _order;
        /// <summary>
        /// The activity is used only for its FontAwesomeFont typeface.
        /// </summary>
        SyvatorActivity _context;

        public AnalyticsOrderFragment()
        {
        }

        public AnalyticsOrderFragment(Order order, SyvatorActivity context)
        {
            this._context = context;
            this._order = order;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Without an order there is nothing to show, so the fragment has no view.
            if (_order == null)
                return null;

            View view = inflater.Inflate(Resource.Layout.cell_analytics_order, null);

            TextView client = view.FindViewById<TextView>(Resource.Id.client);
            TextView payment = view.FindViewById<TextView>(Resource.Id.payment);
            TextView paymentIco = view.FindViewById<TextView>(Resource.Id.paymentIco);
            TextView confirmCode = view.FindViewById<TextView>(Resource.Id.confirmCode);
            TextView serviceType = view.FindViewById<TextView>(Resource.Id.serviceType);
            TextView date = view.FindViewById<TextView>(Resource.Id.date);
            TextView amount = view.FindViewById<TextView>(Resource.Id.amount);
            TextView status = view.FindViewById<TextView>(Resource.Id.status);

            // The pickup name is the fallback when CustomerName is null or empty.
            client.Text = string.IsNullOrEmpty(_order.CustomerName) ? _order.PickUpName : _order.CustomerName;
            // Both parts come from the ToAstTime value and are joined with a space, each in the
            // current culture's short format.
            date.Text = _order.DesiredDateTime.ToAstTime().ToShortDateString() + " " + _order.DesiredDateTime.ToAstTime().ToShortTimeString();
            // The typeface must be set before the text, or the Font Awesome glyph strings would
            // not render as icons.
            paymentIco.Typeface = _context.FontAwesomeFont;
            // The credit card icon is the default and remains in place for any card brand that the
            // switch below does not match.
            paymentIco.Text = FontAwesome.FACreditCard;
            // The branches are checked in order: Cash, CCOnline (shown as "ATH Movil"), Paypal,
            // and then any other type falls through to the card brand.
            if (_order.PaymentType == PaymentType.Cash)
            {
                payment.Text = Resources.GetString(Resource.String.title_cash_pay);
                paymentIco.Text = FontAwesome.FACreditCard;
            }
            else if (_order.PaymentType == PaymentType.CCOnline)
            {
                payment.Text = "ATH Movil";
                paymentIco.Text = FontAwesome.FACreditCard;
            }
            else if (_order.PaymentType == PaymentType.Paypal)
            {
                payment.Text = "PayPal";
                paymentIco.Text = FontAwesome.FACcPaypal;
            }
            else
            {
                // The brand match is exact and case-sensitive; an unmatched brand leaves the
                // payment text as the layout's default.
                switch (_order.Brand)
                {
                    case "Visa":
                        // For example, Brand "Visa" with CardNumber "4242" shows "Visa-4242".
                        payment.Text = "Visa-" + _order.CardNumber;
                        paymentIco.Text = FontAwesome.FACcVisa;
                        break;
                    case "MasterCard":
                        payment.Text = "MasterCard-" + _order.CardNumber;
                        paymentIco.Text = FontAwesome.FACcMastercard;
                        break;
                    case "American Express":
                        payment.Text = "Amex-" + _order.CardNumber;
                        paymentIco.Text = FontAwesome.FACcAmex;
                        break;
                    case "Diners Club":
                        payment.Text = "Diners Club-" + _order.CardNumber;
                        paymentIco.Text = FontAwesome.FACcDinersClub;
                        break;
                    case "Discover":
                        payment.Text = "Discover-" + _order.CardNumber;
                        paymentIco.Text = FontAwesome.FACcDiscover;
                        break;
                    default:
                        break;
                }
            }


            confirmCode.Text = _order.ConfirmationCode;
            // The service type shows the enum member's name as it stands, not a localized string.
            serviceType.Text = _order.Type.ToString();
            // The total uses the current culture's currency format.
            amount.Text = _order.OrderTotal.ToString("C");

            OrderStatusConverter(status, _order.Status);

            return view;
        }
        /// <summary>
        /// Sets the label's text to the localized resource string for the given status. Values
        /// without a case fall to ORD_UNKNOWN. Some statuses use ERR_-prefixed resources rather
        /// than ORD_ ones.
        /// </summary>
        private void OrderStatusConverter(TextView label, OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.Placed:
                    label.Text = Resources.GetString(Resource.String.ORD_PENDING_CONFIRMATION);
                    break;
                case OrderStatus.Confirmed:
                    label.Text = Resources.GetString(Resource.String.ORD_CONFIRMED);
                    break;
                case OrderStatus.OnPrep:
                    label.Text = Resources.GetString(Resource.String.ORD_INPROCESS);
                    break;
                case OrderStatus.Ready:
                    label.Text = Resources.GetString(Resource.String.ORD_READY);
                    break;
                case OrderStatus.OnDelivery:
                    label.Text = Resources.GetString(Resource.String.ORD_ONROUTE);
                    break;
                case OrderStatus.Delivered:
                    label.Text = Resources.GetString(Resource.String.ORD_DELIVERED);
                    break;
                case OrderStatus.Error:
                    label.Text = Resources.GetString(Resource.String.ORD_ERROR);
                    break;
                case OrderStatus.Cancelled:
                    label.Text = Resources.GetString(Resource.String.ORD_CANCELED);
                    break;
                // CanceledFee, PendingCCTransfer, PendingPARTTransfer and Refunded read their text
                // from ERR_ resources.
                case OrderStatus.CanceledFee:
                    label.Text = Resources.GetString(Resource.String.ERR_CANCELED_FEE);
                    break;
                case OrderStatus.PendingCCTransfer:
                    label.Text = Resources.GetString(Resource.String.ERR_CC_TRANSFER);
                    break;
                case OrderStatus.CCTransferAccepted:
                    label.Text = Resources.GetString(Resource.String.ORD_ACCEPT_CC_TRANSFER);
                    break;
                case OrderStatus.CCTransferRejected:
                    label.Text = Resources.GetString(Resource.String.ORD_REJECT_CC_TRANSFER);
                    break;
                case OrderStatus.Incomplete:
                    label.Text = Resources.GetString(Resource.String.ORD_INCOMPLETE);
                    break;
                case OrderStatus.PaymentFail:
                    label.Text = Resources.GetString(Resource.String.ORD_PAYMENT_FAIL);
                    break;
                case OrderStatus.PaymentAccepted:
                    label.Text = Resources.GetString(Resource.String.ORD_PAYMENT_ACCEPT);
                    break;
                case OrderStatus.Scheduled:
                    label.Text = Resources.GetString(Resource.String.ORD_SCHEDULED);
                    break;
                case OrderStatus.AcceptPartialPayment:
                    label.Text = Resources.GetString(Resource.String.ORD_ACCEPT_PARTIAL_PAYMENT);
                    break;
                case OrderStatus.PendingSinpePayment:
                    label.Text = Resources.GetString(Resource.String.ORD_PENDING_SINPE);
                    break;
                case OrderStatus.RejectPartialPayment:
                    label.Text = Resources.GetString(Resource.String.ORD_REJECT_PARTIAL_PAYMENT);
                    break;
                case OrderStatus.PendingPARTTransfer:
                    label.Text = Resources.GetString(Resource.String.ERR_PART_TRANSFER);
                    break;
                case OrderStatus.Refunded:
                    label.Text = Resources.GetString(Resource.String.ERR_CANCELED_REFUND);
                    break;

                // The facilitator statuses each have their own resources, separate from the
                // matching non-facilitator states.
                case OrderStatus.AcceptedFacilitator:
                    label.Text = Resources.GetString(Resource.String.ORD_ACCEPTED_FACILITATOR);
                    break;
                case OrderStatus.RejectedFacilitator:
                    label.Text = Resources.GetString(Resource.String.ORD_REJECTED_FACILITATOR);
                    break;
                case OrderStatus.PendingPlaceFacilitator:
                    label.Text = Resources.GetString(Resource.String.ORD_PENDING_FACILITATOR);
                    break;
                case OrderStatus.CompletedFacilitator:
                    label.Text = Resources.GetString(Resource.String.ORD_COMPLETED_FACILITATOR);
                    break;
                case OrderStatus.CanceledFacilitator:
                    label.Text = Resources.GetString(Resource.String.ORD_CANCELED_FACILITATOR);
                    break;
                case OrderStatus.OnDeliveryFacilitator:
                    label.Text = Resources.GetString(Resource.String.ORD_ONROUTE_FACILITATOR);
                    break;
                case OrderStatus.ReadyFacilitator:
                    label.Text = Resources.GetString(Resource.String.ORD_READY_FACILITATOR);
                    break;
                // Any status without a case shows ORD_UNKNOWN instead of leaving the label blank.
                default:
                    label.Text = Resources.GetString(Resource.String.ORD_UNKNOWN);
                    break;
            }
        }
    }
}
