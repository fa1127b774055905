/*
 * Shows one placed order, taken from Helper.LastSelectedOrder, and offers the actions allowed on
 * it: changing the payment method, paying through ATH Movil or a PayPal web page, cancelling,
 * renaming or sharing it with a friend, adding items in a follow-up order, reordering into the
 * cart and filing claims. OnCreate regroups the order's item rows, binds every label and wires
 * each button. Most actions call DataServices or Helper._fenvolixService, then set
 * Helper.RedrawOneOrder or Helper.RedrawOrder and finish the activity. The payment change is split
 * across two calls: the click handler sets _changePayment and opens the payment picker, and
 * OnResume reads Helper.LastSelectedCard when the user comes back. launchedPaypal does the same
 * for the PayPal Custom Tab, and claimType carries the claim kind into OnActivityResult, so much
 * of the flow rests on these fields and on static Helper state shared with other screens.
 */
namespace CaldeTo.Droid.Activities.User
{

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;

    using Acr.UserDialogs;

    using Android.Animation;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.OS;
    using Android.Runtime;
    using Android.Views;
    using Android.Widget;

    using AndroidX.AppCompat.Widget;
    using AndroidX.Browser.CustomTabs;
    using AndroidX.RecyclerView.Widget;

    using AthMovil.Checkout;
    using AthMovil.Checkout.Objects;

    using CaldeTo.Core;
    using CaldeTo.Core.Client.Enums;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Requests;
    using CaldeTo.Core.Client.Responses;
    using CaldeTo.Core.Data;
    using CaldeTo.Core.Helpers;
    using CaldeTo.Droid.Fragments;
    using CaldeTo.Droid.Helpers;

    using FFImageLoading;
    using FFImageLoading.Transformations;

    using Microsoft.AppCenter;
    using Microsoft.AppCenter.Crashes;

    using Newtonsoft.Json;

    [Activity(Label = "Syvator ToGo")]
    public class OrderDetailsActivity : SyvatorActivity
    {
        /// <summary>
        /// The order shown here, assigned from Helper.LastSelectedOrder both in the constructor and
        /// again at the start of OnCreate.
        /// </summary>
        private Order _order;

        /// <summary>
        /// Lists the grouped rows that are not voided; CartVoidedItemsLayout lists the voided ones.
        /// Both are filled at the end of OnCreate.
        /// </summary>
        private RecyclerView CartItemsLayout;

        private RecyclerView CartVoidedItemsLayout;

        /// <summary>
        /// Set by the change-payment click just before the payment picker opens. The next OnResume
        /// sees it, clears it and applies the choice the picker left in Helper.LastSelectedCard.
        /// </summary>
        private bool _changePayment;

        /// <summary>
        /// Helper.LastSelectedBusiness as it was before the change-payment click pointed it at this
        /// order's business; OnResume puts it back once the picker returns.
        /// </summary>
        private PlainBusiness _lastBusiness;

        /// <summary>
        /// Header, name and avatar of the pickup section. The title and the avatar depend on
        /// whether the order names a friend and whether that friend is the signed-in user.
        /// </summary>
        private TextView friendTitleLabel;

        private TextView friendNameLabel;

        private CustomImageViewAsync friendProfileImage;

        /// <summary>
        /// Set when a PayPal Custom Tab is opened, by Paypal() or by the PayPal case in OnResume.
        /// The next OnResume without a pending payment change takes the PayPal branch, which clears
        /// this flag, sets Helper.RedrawOrder and closes the screen.
        /// </summary>
        private bool launchedPaypal;

        /// <summary>
        /// Grouped rows split by IsVoided at the end of OnCreate; each list feeds its own
        /// OrderItemsAdapter.
        /// </summary>
        private ObservableCollection<OrderItem> _voidedItems;

        private ObservableCollection<OrderItem> _unVoidedItems;

        /// <summary>
        /// Sums of Amount over the voided and unvoided rows, shown as whole numbers in the two
        /// count labels. They start at zero for each new activity and are only added to in
        /// OnCreate.
        /// </summary>
        private decimal _voidedAmount;
        private decimal _unvoidedAmount;

        /// <summary>
        /// Full-screen backdrop of the friend picker. ShowFriendList slides it up from the bottom
        /// of the screen and HideFriendList slides it back down; a tap on it closes the picker.
        /// </summary>
        private RelativeLayout ShareOrderPopup;

        private TextView ShareOrderClose;

        /// <summary>
        /// Box holding the friend list inside the backdrop. Its empty click handler makes it
        /// clickable, so taps inside the box are taken by it and do not reach the backdrop's close
        /// handler.
        /// </summary>
        private LinearLayout ShareOrderBox;

        private RecyclerView FriendListRecycler;

        private RecyclerView.LayoutManager FriendListRecyclerLayoutManager;

        /// <summary>
        /// Adapter over Helper.globalFriendsList; ShowFriendList replaces its list and refreshes it
        /// each time the picker opens.
        /// </summary>
        private ChooseFriendForOrderShareAdapter FriendListAdapter;

        /// <summary>
        /// Chooses which claim OnActivityResult submits: 0 for items, 1 for charges, as picked in
        /// the claim popup.
        /// </summary>
        private int claimType;

        /// <summary>
        /// Reads Helper.LastSelectedOrder, so the caller must set it before starting this activity;
        /// a null there throws during construction. The top bar shows a back button and the order's
        /// confirmation code as its title.
        /// </summary>
        public OrderDetailsActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;

            BarTitleString = Helper.LastSelectedOrder.ConfirmationCode;
            _order = Helper.LastSelectedOrder;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Sets the label to the localized text for a status. Several statuses share a text:
        /// PreFinalPayment, PreFinalTaken and RejectedAppliedCredit all read as processing, and the
        /// refund variants all read as cancelled. Any status without a case, such as
        /// PreTaxReadyToConfirm, shows order_status_unknown.
        /// </summary>
        private void OrderStatusConverter(TextView label, OrderStatus status)
        {
            switch (status)
            {
                case OrderStatus.WaitingForReassign:
                    label.Text = Resources.GetString(Resource.String.order_status_waiting_for_store_approval);
                    break;
                case OrderStatus.CustomerDepartedForPickUpAfterProcessing:
                    label.Text = Resources.GetString(Resource.String.order_status_completed);
                    break;
                case OrderStatus.Submitted:
                    label.Text = Resources.GetString(Resource.String.status_submitted);
                    break;
                case OrderStatus.Processing:
                    label.Text = Resources.GetString(Resource.String.status_processing);
                    break;
                case OrderStatus.PreFinalPayment:
                    label.Text = Resources.GetString(Resource.String.status_processing);
                    break;
                case OrderStatus.WaitingAutomaticChargeApproval:
                    label.Text = Resources.GetString(Resource.String.order_status_waiting_for_payment_approval);
                    break;
                case OrderStatus.PreFinalTaken:
                    label.Text = Resources.GetString(Resource.String.status_processing);
                    break;
                case OrderStatus.Abandoned:
                    label.Text = Resources.GetString(Resource.String.status_cancelled);
                    break;
                case OrderStatus.Ready:
                    label.Text = Resources.GetString(Resource.String.status_ready);
                    break;
                case OrderStatus.Completed:
                    label.Text = Resources.GetString(Resource.String.status_completed);
                    break;
                case OrderStatus.PartialPayment:
                    label.Text = Resources.GetString(Resource.String.status_partialPayment);
                    break;
                case OrderStatus.RejectedByCustomer:
                    label.Text = Resources.GetString(Resource.String.status_rejected_by_customer);
                    break;
                case OrderStatus.OrderRejected:
                    label.Text = Resources.GetString(Resource.String.status_rejected);
                    break;
                case OrderStatus.RejectedAppliedCredit:
                    label.Text = Resources.GetString(Resource.String.status_processing);
                    break;
                case OrderStatus.LateOrder:
                    label.Text = Resources.GetString(Resource.String.order_status_late);
                    break;
                case OrderStatus.OutForDelivery:
                    label.Text = Resources.GetString(Resource.String.status_delivery);
                    break;
                case OrderStatus.ExternalPaymentFailed:
                    label.Text = Resources.GetString(Resource.String.status_unfufilled);
                    break;
                case OrderStatus.WaitingForFinalPayment:
                    label.Text = Resources.GetString(Resource.String.order_status_waiting_for_final_payment);
                    break;
                case OrderStatus.WaitingForNoShowAction:
                    label.Text = Resources.GetString(Resource.String.order_status_waiting_for_store_approval);
                    break;
                case OrderStatus.PartialRefund:
                    label.Text = Resources.GetString(Resource.String.order_status_cancelled);
                    break;
                case OrderStatus.TotalRefund:
                    label.Text = Resources.GetString(Resource.String.order_status_cancelled);
                    break;
                case OrderStatus.WaitingForPayment:
                    label.Text = Resources.GetString(Resource.String.status_awaiting_payment);
                    break;
                case OrderStatus.AppliedCreditRefund:
                    label.Text = Resources.GetString(Resource.String.order_status_cancelled);
                    break;
                case OrderStatus.WaitingForFinalPaymentPartialPayment:
                    label.Text = Resources.GetString(Resource.String.order_status_waiting_for_final_payment);
                    break;
                case OrderStatus.AlmostReady:
                    label.Text = Resources.GetString(Resource.String.status_almostready);
                    break;
                case OrderStatus.OrderItemMissing:
                    label.Text = Resources.GetString(Resource.String.order_status_final_collected);
                    break;
                case OrderStatus.BusinessIsClosed:
                    label.Text = Resources.GetString(Resource.String.order_status_businesss_closed);
                    break;
                case OrderStatus.PartialRefundWithOrderReassign:
                    label.Text = Resources.GetString(Resource.String.order_status_cancelled);
                    break;
                case OrderStatus.Preauthorized:
                    label.Text = Resources.GetString(Resource.String.status_preauthorized);
                    break;
                case OrderStatus.PendingPaypalPayment:
                    label.Text = Resources.GetString(Resource.String.status_awaiting_paypal_payment);
                    break;
                default:
                    label.Text = Resources.GetString(Resource.String.order_status_unknown);
                    break;
            }
        }

        /// <summary>
        /// Runs after OnCreate and each time the user comes back to this screen. It takes one of
        /// three paths: applying a payment method picked after the change-payment click, closing
        /// after a PayPal Custom Tab, or, on an ordinary resume, offering to pay an order that
        /// still waits for ATH Movil or PayPal payment.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            if (_changePayment)
            {
                // Cleared first so a later resume does not enter this branch again, whatever the
                // outcome of the steps below.
                _changePayment = false;

                // Undoes the click handler, which pointed Helper.LastSelectedBusiness at this
                // order's business for the picker.
                Helper.LastSelectedBusiness = _lastBusiness;

                // A null card means the picker closed without a choice; the flag is already
                // cleared and the business restored, so nothing else happens.
                if (Helper.LastSelectedCard != null)
                {
                    // A card with a PaymentOptionId is a configured payment option routed by its
                    // PaymentSelector; without one, the card Id picks a built-in method or a saved
                    // card.
                    if (!string.IsNullOrEmpty(Helper.LastSelectedCard.PaymentOptionId))
                    {
                        StartLoading();
                        // CardId stays empty because the option is identified by PaymentOptionId;
                        // type, selector, provider and option id are copied from the picked card
                        // next.
                        ApprovalObject final = new ApprovalObject
                        {
                            Status = OrderStatus.WaitingAutomaticChargeApproval,
                            OrderId = _order.Id,
                            Reason = Reason.InvalidPaymentMethod,
                            ReasonComment = string.Empty,
                            CardId = "",
                            PaymentType = PaymentType.CreditCard,
                            ConfirmationCode = _order.ConfirmationCode
                        };

                        final.PaymentType = Helper.LastSelectedCard.Type;
                        final.PaymentSelector = Helper.LastSelectedCard.PaymentSelector;
                        final.PaymentProvider = Helper.LastSelectedCard.Provider;
                        final.PaymentOptionId = Helper.LastSelectedCard.PaymentOptionId;

                        // Keeping the order's payment type is sent as PaymentMethodNotDefinitive,
                        // switching type as InvalidPaymentMethod. For example, a credit-card order
                        // moved to another credit-card option gives PaymentMethodNotDefinitive.
                        if (_order.PaymentType == Helper.LastSelectedCard.Type)
                        {
                            final.Reason = Reason.PaymentMethodNotDefinitive;
                        }
                        else
                        {
                            final.Reason = Reason.InvalidPaymentMethod;
                        }

                        // The selectors listed first only need the order updated on the server.
                        // Ath updates too, with a different success toast. AthMovil and
                        // AthMovilOld hand the payment to the ATH Movil checkout or a PayPal page
                        // instead of calling UpdateOrder. A selector with no case here does
                        // nothing further.
                        switch (Helper.LastSelectedCard.PaymentSelector)
                        {
                            case PaymentSelector.NoEvertec:
                            case PaymentSelector.Evertec:
                            case PaymentSelector.MyPos:
                            case PaymentSelector.VisaEvertec:
                            case PaymentSelector.Invoicing:
                            case PaymentSelector.CashOnDeliver:
                            case PaymentSelector.Fortress:
                                String fin = JsonConvert.SerializeObject(final);
                                // On success the order is marked for redraw and the screen closes;
                                // on failure an error toast is shown, the card stays in
                                // Helper.LastSelectedCard and the screen stays open.
                                bool reassing = await DataServices.UpdateOrder(final.OrderId, final);
                                if (reassing)
                                {
                                    Helper.RedrawOneOrder = _order.Id;
                                    Toast(Resource.String.ReassignOrder_Success, ToastType.Success);
                                    Helper.LastSelectedCard = null;
                                    Finish();
                                }
                                else
                                {
                                    Toast(Resource.String.ChangePaymentMethod_Error, ToastType.Error);
                                    StopLoading();
                                }

                                break;
                            case PaymentSelector.Ath:
                                final.Status = OrderStatus.WaitingAutomaticChargeApproval;
                                var serializedObject = Newtonsoft.Json.JsonConvert.SerializeObject(final);
                                bool ssr = await DataServices.UpdateOrder(final.OrderId, final);
                                if (ssr)
                                {
                                    Helper.RedrawOneOrder = _order.Id;
                                    try
                                    {
                                        // The native toast is wrapped on its own, so a failure to
                                        // show it is only reported to App Center and the screen
                                        // still closes.
                                        Android.Widget.Toast.MakeText(this, Resources.GetString(Resource.String.ReassignOrder_Success2), Android.Widget.ToastLength.Long).Show();
                                    }
                                    catch (Exception ex)
                                    {
                                        Crashes.TrackError(ex);
                                    }

                                    Helper.LastSelectedCard = null;
                                    Finish();
                                }
                                else
                                {
                                    Toast(Resource.String.ChangePaymentMethod_Error, ToastType.Error);
                                    StopLoading();
                                }

                                break;
                            case PaymentSelector.AthMovil:
                            case PaymentSelector.AthMovilOld:
                                // Under these selectors only the ATHMovil and Paypal card types
                                // act; any other type does nothing here.
                                if (Helper.LastSelectedCard.Type == PaymentType.ATHMovil)
                                {
                                    // Builds the ATH Movil checkout request from this order.
                                    // CartReferenceId joins Id and confirmation code with a comma,
                                    // so order "A1" with code "K7" gives "A1,K7". The amounts use
                                    // decimal.ToString() with the device's current culture, while
                                    // the PayPal URL formats them with the invariant culture.
                                    PurchaseData ATHPurchase = new PurchaseData();

                                    ATHPurchase.Context = this;
                                    ATHPurchase.BusinessToken = Helper.LastSelectedCard.PublicToken;
                                    ATHPurchase.CartReferenceId = _order.Id + "," + _order.ConfirmationCode;
                                    ATHPurchase.Total = _order.OrderTotal.ToString();
                                    ATHPurchase.Subtotal = _order.SubTotal.ToString();
                                    ATHPurchase.Tax = _order.TaxTotal.ToString();
                                    // Metadata1 carries the signed-in user's profile id and
                                    // Metadata2 the confirmation code.
                                    ATHPurchase.Metadata1 = Helper._fenvolixService.CurrentState.Profile.Id;
                                    ATHPurchase.Metadata2 = _order.ConfirmationCode;
                                    ATHPurchase.Timer = AthMovil.Checkout.Utils.ConstantUtil.MAX_TIMEOUT_MILLISECONDS;
                                    try
                                    {
                                        try
                                        {
                                            Android.Widget.Toast.MakeText(this, Resources.GetString(Resource.String.AthMovil_Start), Android.Widget.ToastLength.Long).Show();
                                        }
                                        catch (Exception ex)
                                        {
                                            Crashes.TrackError(ex);
                                        }
                                        // Set before the hand-off, so it is already true when
                                        // ValidateData runs. The screen then closes at once and
                                        // does not wait for the payment result.
                                        Helper.PendingAthMovilPayment = true;
                                        AthMovil.Checkout.OpenATHM.ValidateData(ATHPurchase);
                                        Helper.LastSelectedCard = null;
                                        Finish();
                                    }
                                    catch (Exception err)
                                    {
                                        // An error from the checkout library is shown with its own
                                        // message, and the screen stays open.
                                        Toast(err.Message, ToastType.Error);
                                    }
                                }
                                else if (Helper.LastSelectedCard.Type == PaymentType.Paypal)
                                {
                                    // Same URL and launch as Paypal(). The flag makes the resume
                                    // after the Custom Tab closes take the PayPal branch, which
                                    // stops loading and finishes.
                                    launchedPaypal = true;
                                    string url = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                        "{0}/Order/PaypalExternal?userId={1}&id={2}&orderTotal={3}&productsTotal={4}&taxTotal={5}&useSandbox={6}",
                                        "https://www.shop.example",
                                        Helper._fenvolixService.CurrentState.Profile.Id,
                                        _order.Id,
                                        _order.OrderTotal,
                                        _order.SubTotal,
                                        _order.TaxTotal,
                                        Helper._fenvolixService.CurrentState.UsePaypalSandbox);
                                    CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder();
                                    CustomTabsIntent customTabsIntent = builder.Build();
                                    // LaunchUrl opens the page in a Custom Tab over this app;
                                    // OnResume runs again when the user returns from it.
                                    customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
                                }

                                break;
                        }
                    }
                    else
                    {
                        // Card Ids used as markers by this code: "-1" pays the order through ATH
                        // Movil, "-2" switches it to cash on delivery and "-3" opens the PayPal
                        // page; any other Id is a saved card.
                        if (Helper.LastSelectedCard.Id == "-1")
                        {
                            ATHMovil();
                            return;
                        }
                        else if (Helper.LastSelectedCard.Id == "-2")
                        {
                            StartLoading();
                            // Cash on delivery sends PreTaxReadyToConfirm rather than an approval
                            // status and keeps "-2" as CardId. The reason is
                            // PaymentMethodNotDefinitive when the order was already cash on
                            // delivery, otherwise InvalidPaymentMethod.
                            ApprovalObject final = new ApprovalObject
                            {
                                Status = OrderStatus.PreTaxReadyToConfirm,
                                OrderId = _order.Id,
                                ReasonComment = string.Empty,
                                CardId = Helper.LastSelectedCard.Id,
                                PaymentType = PaymentType.CashOnDelivery,
                                ConfirmationCode = _order.ConfirmationCode
                            };

                            if (_order.PaymentType == PaymentType.CashOnDelivery)
                            {
                                final.Reason = Reason.PaymentMethodNotDefinitive;
                            }
                            else
                            {
                                final.Reason = Reason.InvalidPaymentMethod;
                            }

                            String fin = JsonConvert.SerializeObject(final);
                            bool reassing = await DataServices.UpdateOrder(final.OrderId, final);
                            if (reassing)
                            {
                                Helper.RedrawOneOrder = _order.Id;
                                try
                                {
                                    Android.Widget.Toast
                                        .MakeText(this, Resources.GetString(Resource.String.ReassignOrder_Success2), Android.Widget.ToastLength.Long).Show();
                                }
                                catch (Exception ex)
                                {
                                    Crashes.TrackError(ex);
                                }
                                Finish();
                            }
                            else
                            {
                                Toast(Resource.String.ChangePaymentMethod_Error, ToastType.Error);
                            }

                            // Unlike the payment-option branch, this path clears the card and
                            // stops loading whether or not the update succeeded, so another
                            // attempt needs a new pick.
                            Helper.LastSelectedCard = null;
                            StopLoading();
                            return;
                        }
                        else if (Helper.LastSelectedCard.Id == "-3")
                        {
                            Paypal();
                            return;
                        }

                        StartLoading();
                        // A saved card is sent as a credit-card charge awaiting automatic
                        // approval, identified by its Id.
                        ApprovalObject apr = new ApprovalObject
                        {
                            Status = OrderStatus.WaitingAutomaticChargeApproval,
                            OrderId = _order.Id,
                            Reason = Reason.InvalidPaymentMethod,
                            ReasonComment = string.Empty,
                            CardId = Helper.LastSelectedCard.Id,
                            PaymentType = PaymentType.CreditCard,
                            ConfirmationCode = _order.ConfirmationCode
                        };

                        if (!string.IsNullOrEmpty(Helper.LastSelectedCard.PaymentOptionId))
                        {
                            apr.CardId = "";
                            switch (Helper.LastSelectedCard.PaymentSelector)
                            {
                                case PaymentSelector.Ath:
                                case PaymentSelector.NoEvertec:
                                case PaymentSelector.Evertec:
                                case PaymentSelector.MyPos:
                                case PaymentSelector.VisaEvertec:
                                case PaymentSelector.Invoicing:
                                case PaymentSelector.CashOnDeliver:
                                case PaymentSelector.Fortress:
                                    apr.Status = OrderStatus.WaitingAutomaticChargeApproval;
                                    break;
                                case PaymentSelector.AthMovil:
                                case PaymentSelector.AthMovilOld:
                                    if (Helper.LastSelectedCard.Type == PaymentType.ATHMovil)
                                    {
                                        apr.Status = OrderStatus.WaitingForPayment;
                                    }
                                    else if (Helper.LastSelectedCard.Type == PaymentType.Paypal)
                                    {
                                        apr.Status = OrderStatus.PendingPaypalPayment;
                                    }

                                    break;
                                default:
                                    apr.Status = OrderStatus.WaitingAutomaticChargeApproval;
                                    break;
                            }

                            apr.PaymentType = Helper.LastSelectedCard.Type;
                            apr.PaymentSelector = Helper.LastSelectedCard.PaymentSelector;
                            apr.PaymentProvider = Helper.LastSelectedCard.Provider;
                            apr.PaymentOptionId = Helper.LastSelectedCard.PaymentOptionId;
                            if (_order.PaymentType == Helper.LastSelectedCard.Type)
                            {
                                apr.Reason = Reason.PaymentMethodNotDefinitive;
                            }
                            else
                            {
                                apr.Reason = Reason.InvalidPaymentMethod;
                            }
                        }

                        String serializedApproval = JsonConvert.SerializeObject(apr);
                        // Outcome handling matches the cash branch: redraw mark, success toast and
                        // close on success, error toast on failure, and the card is cleared in
                        // both cases.
                        bool updated = await DataServices.UpdateOrder(apr.OrderId, apr);
                        if (updated)
                        {
                            Helper.RedrawOneOrder = _order.Id;
                            Toast(Resource.String.ReassignOrder_Success, ToastType.Success);
                            Finish();
                        }
                        else
                        {
                            Toast(Resource.String.ChangePaymentMethod_Error, ToastType.Error);
                        }

                        Helper.LastSelectedCard = null;
                        StopLoading();
                    }
                }
            }
            else if (launchedPaypal)
            {
                // Reached on the first resume after a PayPal Custom Tab. The payment result is not
                // read here; Helper.RedrawOrder is set and the screen closes.
                launchedPaypal = false;
                Helper.RedrawOrder = true;
                StopLoading();
                Finish();
            }
            else
            {
                // On an ordinary resume, including the first one after OnCreate, an order still
                // awaiting ATH Movil or PayPal payment gets a popup whose OK starts that payment,
                // while cancel only closes it. The popup appears on every such resume while _order
                // keeps that status.
                if (_order.Status == OrderStatus.WaitingForPayment)
                {
                    ShowQuestionPopup(
                        Resource.String.OrderDetailsActivity_PopupTitleReorder,
                        Resource.String.order_details_ath_payment,
                        ATHMovil,
                        null,
                        Resource.String.button_ok,
                        Resource.String.button_cancel);
                }
                else if (_order.Status == OrderStatus.PendingPaypalPayment)
                {
                    ShowQuestionPopup(
                        Resource.String.OrderDetailsActivity_PopupTitleReorder,
                        Resource.String.order_details_paypal_payment,
                        Paypal,
                        null,
                        Resource.String.button_ok,
                        Resource.String.button_cancel);
                }
            }
        }

        /// <summary>
        /// Pays the whole order through the ATH Movil checkout of the order's business. Totals
        /// below 1 are refused with an info toast, so 0.99 shows the minimum message with the total
        /// in currency format while 1.00 continues. On a successful hand-off the screen closes
        /// without waiting for the payment result.
        /// </summary>
        private void ATHMovil()
        {
            try
            {
                if (_order.OrderTotal < 1)
                {
                    Toast(string.Format(Resources.GetString(Resource.String.ath_movil_minimum), _order.OrderTotal.ToString("C")), ToastType.Info);
                    return;
                }

                NewOrder order = new NewOrder()
                {
                    SubTotal = _order.ProductsTotal,
                    TaxTotal = _order.TaxTotal,
                    OrderTotal = _order.OrderTotal
                };

                // The business is looked up in the cached Helper.globalBusinessList only; this
                // method does not load it, and a missing business gives the generic error toast.
                var business = Helper.globalBusinessList.Where(s => s.Id == _order.BusinessId).FirstOrDefault();
                if (business != null)
                {
                    PurchaseData ATHPurchase = new PurchaseData();

                    ATHPurchase.Context = this;
                    // Only Locations[0] is read; a business with no locations throws here and
                    // reaches the outer catch, which shows the generic error and reports the
                    // exception.
                    ATHPurchase.BusinessToken = business.Locations[0].AthMovilToken;
                    ATHPurchase.CartReferenceId = _order.Id + "," + _order.ConfirmationCode;
                    ATHPurchase.Total = _order.OrderTotal.ToString();
                    ATHPurchase.Subtotal = _order.SubTotal.ToString();
                    ATHPurchase.Tax = _order.TaxTotal.ToString();
                    ATHPurchase.Metadata1 = Helper._fenvolixService.CurrentState.Profile.Id;
                    ATHPurchase.Metadata2 = _order.ConfirmationCode;
                    ATHPurchase.Timer = AthMovil.Checkout.Utils.ConstantUtil.MAX_TIMEOUT_MILLISECONDS;
                    try
                    {
                        try
                        {
                            Android.Widget.Toast.MakeText(this, Resources.GetString(Resource.String.AthMovil_Start), Android.Widget.ToastLength.Long).Show();
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                        // Raised before ValidateData, so it stays set even if the checkout library
                        // throws; the inner catch then shows that library's message and leaves the
                        // screen open.
                        Helper.PendingAthMovilPayment = true;
                        AthMovil.Checkout.OpenATHM.ValidateData(ATHPurchase);
                        this.Finish();
                    }
                    catch (Exception ex)
                    {
                        Toast(ex.Message, ToastType.Error);
                    }
                }
                else
                {
                    Toast(Resource.String.PlaceNewOrder_ErrorOccurred, ToastType.Error);
                }
            }
            catch (Exception ex)
            {
                Toast(Resource.String.PlaceNewOrder_ErrorOccurred, ToastType.Error);
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Opens the server's PayPal page in a Custom Tab, with the user, the order and its totals
        /// in the query string. Totals are formatted with the invariant culture by string.Format.
        /// </summary>
        private void Paypal()
        {
            try
            {
                // Set before the URL is built and launched, so it stays true even when the launch
                // throws, and the next OnResume then takes the PayPal branch and closes the
                // screen.
                launchedPaypal = true;
                string url = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "{0}/Order/PaypalExternal?userId={1}&id={2}&orderTotal={3}&productsTotal={4}&taxTotal={5}&useSandbox={6}",
                    "https://www.shop.example",
                    Helper._fenvolixService.CurrentState.Profile.Id,
                    _order.Id,
                    _order.OrderTotal,
                    _order.SubTotal,
                    _order.TaxTotal,
                    Helper._fenvolixService.CurrentState.UsePaypalSandbox);
                CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder();
                CustomTabsIntent customTabsIntent = builder.Build();
                customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Builds the whole screen in one pass: regroups the item rows, binds labels and totals,
        /// and wires every action button, each shown only when the order or the user allows that
        /// action. Being async void, it returns to Android at the first await that does not finish
        /// at once, so OnStart and OnResume can run before the rest of the setup below.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The details layout is inflated into ContentView, the container inherited from the
            // base activity, rather than set as the content view.
            var detailsView = LayoutInflater.Inflate(Resource.Layout.order_details_layout, null, false);
            ContentView.AddView(detailsView);
            // Items are regrouped in place on the shared order object. OnCreate running again on
            // the same object sees already-grouped items, whose Amount values stay as they are,
            // since a new row only raises an Amount below 1 to 1.
            _order = Helper.LastSelectedOrder;
            var orders2 = new List<OrderItem>();
            OrderItem last = null;
            // Worked case: rows [Coffee, Coffee, Bagel, side Cheese, Coffee] give two rows, Coffee
            // with Amount 3 and Bagel with Sides [Cheese]. Both later Coffee copies merge because
            // the item after each is not a side or add-on; Bagel starts a row because Cheese
            // follows it. Types other than regular, side and addon are dropped from the grouped
            // list.
            foreach (var item in _order.Items)
            {
                if (item.Type == MenuItemType.regular)
                {
                    // Random-weight rows are never merged; each becomes its own row and the parent
                    // for any sides and add-ons after it.
                    if (item.HasRandomWeight)
                    {
                        last = item;
                        orders2.Add(item);
                    }
                    else
                    {
                        // Earlier row with the same menu item and the same voided state, so voided
                        // and unvoided copies of one item always stay separate rows.
                        var other = orders2.Find(x => x.MenuItemId == item.MenuItemId && x.IsVoided == item.IsVoided);
                        // Merging only happens when neither the earlier row nor this copy has sides
                        // or add-ons, whether already grouped or following it in the list. Without
                        // this check, the modifiers of a customized item would be counted for the
                        // copies that were merged into it, or attach to another item.
                        var next = _order.Items.ElementAtOrDefault(_order.Items.IndexOf(item) + 1);
                        if (other != null && other.Sides == null && other.AddOns == null && item.Sides == null && item.AddOns == null
                            && next?.Type != MenuItemType.side && next?.Type != MenuItemType.addon)
                        {
                            var itemMod = orders2[orders2.IndexOf(other)];
                            // A merged copy adds exactly 1 whatever its own Amount; a first row of
                            // Amount 1 plus two merged copies ends at 3.
                            itemMod.Amount++;
                        }
                        else
                        {
                            // A new row counts at least 1 and becomes the parent for any sides
                            // and add-ons that follow.
                            last = item;
                            item.Amount = Math.Max(item.Amount, 1);
                            orders2.Add(item);
                        }
                    }
                }
                else if (item.Type == MenuItemType.side)
                {
                    // A side or add-on attaches to the most recent row that was started, not
                    // merged, so the list needs a regular row before its first side or add-on;
                    // otherwise last is null here.
                    if (last.Sides == null)
                    {
                        last.Sides = new List<OrderItem>();
                    }

                    last.Sides.Add(item);
                }
                else if (item.Type == MenuItemType.addon)
                {
                    if (last.AddOns == null)
                    {
                        last.AddOns = new List<OrderItem>();
                    }

                    last.AddOns.Add(item);
                }
            }

            // Replaces the order's Items with the grouped rows; orders2 is read again at the end
            // of OnCreate to split voided from unvoided rows.
            _order.Items = new ObservableCollection<OrderItem>(orders2);

            // User locations are fetched here only for delivery orders and only when none are
            // cached yet.
            if (Helper.globalUserLocationList.Count == 0)
            {
                if (_order.Type == OrderType.Delivery)
                {
                    await DataServices.GetUserLocations();
                }
            }
            ShareOrderPopup = FindViewById<RelativeLayout>(Resource.Id.ShareOrderPopup);
            // Tapping the backdrop outside the box closes the friend picker, as does the close
            // text below.
            ShareOrderPopup.Click += (sender, e) =>
            {
                HideFriendList();
            };
            ShareOrderBox = FindViewById<LinearLayout>(Resource.Id.ShareOrderBox);
            ShareOrderBox.Click += (sender, e) => { };
            ShareOrderClose = FindViewById<TextView>(Resource.Id.ShareOrderClose);
            ShareOrderClose.Click += (sender, e) =>
            {
                HideFriendList();
            };
            FriendListRecycler = FindViewById<RecyclerView>(Resource.Id.FriendListRecycler);
            FriendListAdapter = new ChooseFriendForOrderShareAdapter(this);

            // setting RecyclerView
            FriendListRecycler.SetAdapter(FriendListAdapter);

            // use a linear layout manager
            FriendListRecyclerLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            FriendListRecycler.SetLayoutManager(FriendListRecyclerLayoutManager);

            friendTitleLabel = FindViewById<TextView>(Resource.Id.friendTitleLabel);
            friendNameLabel = FindViewById<TextView>(Resource.Id.friendNameLabel);
            friendProfileImage = FindViewById<CustomImageViewAsync>(Resource.Id.friendProfileImage);

            // The name line always shows PickUpName. When FriendId is empty or "Lg", the avatar is
            // hidden here and the share button further down is offered instead.
            friendNameLabel.Text = _order.PickUpName;
            if (!(string.IsNullOrEmpty(_order.FriendId) || _order.FriendId == "Lg"))
            {
                // order_delivpick is used when the friend on the order is the signed-in user,
                // order_delivpick_yours otherwise.
                if (_order.FriendId == Helper._fenvolixService.CurrentState.Profile.Id)
                {
                    friendTitleLabel.Text = Resources.GetString(Resource.String.order_delivpick);
                }
                else
                {
                    friendTitleLabel.Text = Resources.GetString(Resource.String.order_delivpick_yours);
                }

                friendProfileImage.Visibility = ViewStates.Visible;
                // _order.Friend must be set whenever FriendId names someone. An empty avatar falls
                // back to the bundled profile drawable; otherwise FFImageLoading loads the URL
                // with a placeholder and a circle crop, and the returned task is discarded.
                friendProfileImage.DataLocationUri = _order.Friend.Avatar;

                if (string.IsNullOrEmpty(_order.Friend.Avatar))
                {
                    friendProfileImage.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.profile_photo));
                }
                else
                {
                    _ = ImageService.Instance.LoadUrl(_order.Friend.Avatar)
                            .LoadingPlaceholder(
                                "profile_placehodler",
                                FFImageLoading.Work.ImageSource.Filepath)
                            .Transform(new CircleTransformation())
                            .Into(friendProfileImage);
                }
            }
            else
            {
                friendProfileImage.Visibility = ViewStates.Gone;
            }

            CartItemsLayout = FindViewById<RecyclerView>(Resource.Id.CartItemsLayout);
            CartVoidedItemsLayout = FindViewById<RecyclerView>(Resource.Id.CartVoidedItemsLayout);

            // Shown only when the order has an IVU control number.
            if (!string.IsNullOrEmpty(_order.IvuControlNumber))
            {
                LinearLayout IvuBox = FindViewById<LinearLayout>(Resource.Id.IvuBox);
                TextView IvuLabel = FindViewById<TextView>(Resource.Id.IvuLabel);
                IvuBox.Visibility = ViewStates.Visible;
                IvuLabel.Text = _order.IvuControlNumber;
            }

            TextView friendShare = FindViewById<TextView>(Resource.Id.friendShare);
            friendShare.Clickable = true;
            // Renames the order: prompts for a name, trims it and sends UpdateOrderNameRequest
            // carrying only the order id, the name and the confirmation code. On success the order
            // is marked for redraw and the screen closes; a failed status or any exception shows
            // the try-again toast and stops loading.
            friendShare.Click += async (sender, e) =>
            {
                if (!Helper.HasInternetConnectivity)
                {
                    Toast(Resource.String.NoInternetConnection, ToastType.Error);
                    return;
                }

                PromptConfig config = new PromptConfig()
                                          .SetTitle(Resources.GetString(Resource.String.FriendNameForOrder))
                                          .SetPlaceholder(Resources.GetString(Resource.String.FriendNameForOrder))
                                          .SetInputMode(InputType.Default);
                // PromptAsync from Acr.UserDialogs shows a text prompt; result.Ok is false when
                // the user cancels, and then nothing is sent.
                var result = await UserDialogs.Instance.PromptAsync(config);
                if (result.Ok)
                {
                    try
                    {

                        StartLoading();


                        ApprovalObject model = new ApprovalObject()
                        {
                            OrderId = _order.Id,
                            FriendlyName = result.Text.Trim(),
                            ConfirmationCode = _order.ConfirmationCode
                        };
                        var req = await Helper._fenvolixService.SendAsync<UpdateOrderNameRequest, Order>(
                            new UpdateOrderNameRequest(model));
                        if (req.IsSuccessStatusCode)
                        {
                            Helper.RedrawOneOrder = _order.Id;
                            StopLoading();
                            Finish();
                        }
                        else
                        {
                            Toast(Resource.String.General_TryAgain, ToastType.Error);
                            StopLoading();
                        }
                    }
                    catch (Exception ex)
                    {
                        Toast(Resource.String.General_TryAgain, ToastType.Error);
                        StopLoading();
                    }
                }
            };

            TextView addItems = FindViewById<TextView>(Resource.Id.addItems);
            // Adding items needs CanSubmitAdditionalOrder and a limit other than 0 on the
            // business's first location. A limit of -1 gives the unlimited texts; a positive limit
            // such as 5 is written into both the button and the popup text.
            if (_order.CanSubmitAdditionalOrder)
            {
                var callAdd = true;
                var popupText = "";

                try
                {
                    // If this lookup throws, for example because the business is not in
                    // Helper.globalBusinessList and the result is null, the catch uses the
                    // unlimited texts.
                    var business = Helper.globalBusinessList.Where(s => s.Id == _order.BusinessId).FirstOrDefault();
                    if (business.Locations[0].AdditionalOrderItemsLimit == -1)
                    {
                        // Formatting the template with an empty value can leave two spaces where
                        // the number was; Replace deletes every such pair of spaces.
                        addItems.Text = string.Format(Resources.GetString(Resource.String.AddOrderItems), "").Replace("  ", "");
                        popupText = Resources.GetString(Resource.String.AddOrderItems_Message3);
                    }
                    else if (business.Locations[0].AdditionalOrderItemsLimit == 0)
                    {
                        callAdd = false;
                    }
                    else
                    {
                        addItems.Text = string.Format(
                            Resources.GetString(Resource.String.AddOrderItems),
                            business.Locations[0].AdditionalOrderItemsLimit);
                        popupText = string.Format(
                            Resources.GetString(Resource.String.AddOrderItems_Message2),
                            business.Locations[0].AdditionalOrderItemsLimit);
                    }
                }
                catch (Exception e)
                {
                    addItems.Text = string.Format(Resources.GetString(Resource.String.AddOrderItems), "").Replace("  ", "");
                    popupText = Resources.GetString(Resource.String.AddOrderItems_Message3);
                }

                if (callAdd)
                {
                    addItems.Visibility = ViewStates.Visible;
                    addItems.Click += async (sender, s) =>
                    {
                        // Yes runs the cart check below; No only closes the popup.
                        ShowQuestionPopup(
                            Resources.GetString(Resource.String.AddOrderItems_Title),
                            popupText,
                            async delegate
                                {
                                    // The cart must be cleared first when it holds items and
                                    // Helper.LastSelectedBusiness is another business, or when it
                                    // is this business but Helper.finalOrder is an in-store order.
                                    // In every other case the follow-up order opens directly.
                                    if ((Helper.LastSelectedBusiness != null
                                         && Helper.LastSelectedBusiness.Id != _order.BusinessId
                                         && Helper.globalCartItemsList.Count > 0)
                                        || (Helper.LastSelectedBusiness != null
                                            && Helper.LastSelectedBusiness.Id == _order.BusinessId
                                            && Helper.globalCartItemsList.Count > 0
                                            && Helper.finalOrder != null
                                            && (Helper.finalOrder.Type == OrderType.InStore
                                                || Helper.finalOrder.Type == OrderType.InStorePickUp)))
                                    {
                                        Android.App.AlertDialog.Builder cartDialog = new Android.App.AlertDialog.Builder(this);

                                        TextView cartTitle = new TextView(this);
                                        cartTitle.SetTypeface(cartTitle.Typeface, TypefaceStyle.Bold);
                                        cartTitle.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                                        cartTitle.SetPadding(10, 10, 10, 10);
                                        cartTitle.Text = string.Format(
                                            Resources.GetString(Resource.String.cart_other_business_question),
                                            Helper.LastSelectedBusiness.Name);
                                        cartDialog.SetCustomTitle(cartTitle);

                                        // Cancel is index 0 and OK index 1, so e2.Which == 1 means
                                        // the user agreed to clear the cart.
                                        string[] cartOptions = new string[]
                                                                   {
                                                                       Resources.GetString(Resource.String.button_cancel),
                                                                       Resources.GetString(Resource.String.button_ok)
                                                                   };

                                        cartDialog.SetItems(
                                            cartOptions,
                                            async (Object sender2, DialogClickEventArgs e2) =>
                                            {
                                                if (e2.Which == 1)
                                                {
                                                    try
                                                    {
                                                        // The local and cloud carts are cleared on a pool
                                                        // thread that is not awaited, so OpenAdditionalOrder
                                                        // starts at once and can run while the clearing is
                                                        // still going on.
                                                        _ = Task.Run(
                                                            async () =>
                                                            {
                                                                General.ClearCart();
                                                                await Helper._fenvolixService.SendAsync<ClearCloudCartRequest>(
                                                                    new ClearCloudCartRequest());
                                                            });
                                                        StartLoading();
                                                        await OpenAdditionalOrder();
                                                    }
                                                    catch
                                                    {
                                                        // An exception while opening the follow-up order
                                                        // only closes the question popup.
                                                        HideQuestionPopup();
                                                    }
                                                }
                                                else
                                                {
                                                    HideQuestionPopup();
                                                    StopLoading();
                                                }
                                            });

                                        cartDialog.Create().Show();
                                    }
                                    else
                                    {
                                        // No conflict: loading starts and the follow-up order
                                        // opens with the current cart kept.
                                        StartLoading();
                                        await OpenAdditionalOrder();
                                    }
                                },
                            delegate
                                {
                                    HideQuestionPopup();
                                },
                            Resource.String.button_yes,
                            Resource.String.button_no);
                    };
                }
                else
                {
                    addItems.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                addItems.Visibility = ViewStates.Gone;
            }

            TextView refundLabel = FindViewById<TextView>(Resource.Id.refundLabel);
            // Overwrites the server's CanSubmitClaim with whether the user has the Claim role.
            // After one successful claim OnActivityResult sets it to false, and the click check
            // below then shows the limit message.
            _order.CanSubmitClaim = Helper._fenvolixService.CurrentState.Profile.HasRole(UserRole.Claim);
            if (_order.CanSubmitClaim)
            {
                refundLabel.Visibility = ViewStates.Visible;
                refundLabel.Click += (sender, e) =>
                {
                    if (!_order.CanSubmitClaim)
                    {
                        Toast(Resource.String.SubmitClaimLimitExceeded, ToastType.Error);
                        return;
                    }

                    // Option 1 claims items, giving the picker the grouped rows; option 2 claims
                    // charges, giving it transaction texts loaded first. Both use request code 0,
                    // so OnActivityResult tells them apart by claimType, which is set before the
                    // picker starts.
                    ShowQuestionPopup(
                        Resource.String.RefundClaim_Title,
                        Resource.String.RefundClaim_Message,
                        async delegate
                            {
                                HideQuestionPopup();
                                claimType = 0;

                                Intent intent = new Intent(this, typeof(ItemPickerActivity));
                                intent.PutExtra("TitleResource", Resource.String.claims_items);
                                intent.PutExtra(
                                    "Model",
                                    JsonConvert.SerializeObject(
                                        new ItemPickerActivityModel() { OrderItems = _order.Items }));
                                this.StartActivityForResult(intent, 0);
                            },
                        async delegate
                            {
                                HideQuestionPopup();
                                claimType = 1;

                                StartLoading();

                                // Each transaction becomes one line, its FormattedDetails text, in
                                // the picker.
                                var x = await DataServices.GetTransactionDetails(_order.Id);
                                var strings = x.Select(t => t.FormattedDetails).ToList();

                                StopLoading();

                                Intent intent = new Intent(this, typeof(ItemPickerActivity));
                                intent.PutExtra("TitleResource", Resource.String.claims_charges);
                                intent.PutExtra("Model", JsonConvert.SerializeObject(new ItemPickerActivityModel() { Strings = strings }));
                                this.StartActivityForResult(intent, 0);
                            },
                        Resource.String.RefundClaim_Option1,
                        Resource.String.RefundClaim_Option2);
                };
            }
            else
            {
                refundLabel.Visibility = ViewStates.Gone;
            }

            TextView shareOrder = FindViewById<TextView>(Resource.Id.shareOrder);
            // Sharing is offered only when FriendId is empty or "Lg". The click loads the friends
            // list, and ShowFriendList loads it once more on a pool thread before filling the
            // adapter.
            if (string.IsNullOrEmpty(_order.FriendId) || _order.FriendId == "Lg")
            {
                shareOrder.Visibility = ViewStates.Visible;
                shareOrder.Click += async (c, s) =>
                {
                    StartLoading();
                    await DataServices.GetFriendsList();
                    StopLoading();
                    ShowFriendList();
                };
            }
            else
            {
                shareOrder.Visibility = ViewStates.Gone;
            }

            TextView reloadOrder = FindViewById<TextView>(Resource.Id.reloadOrder);
            // Reorder is offered for every order type except InStore and InStorePickUp.
            if (_order.Type != OrderType.InStore && _order.Type != OrderType.InStorePickUp)
            {
                reloadOrder.Clickable = true;
                reloadOrder.Click += (sender, e) =>
                {
                    if (!Helper.HasInternetConnectivity)
                    {
                        Toast(Resource.String.NoInternetConnection, ToastType.Error);
                        return;
                    }

                    Android.App.AlertDialog.Builder optionsDialog = new Android.App.AlertDialog.Builder(this);

                    TextView t = new TextView(this);
                    t.SetTypeface(t.Typeface, TypefaceStyle.Bold);
                    t.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                    t.SetPadding(10, 10, 10, 10);
                    t.Text = this.Resources.GetString(Resource.String.order_reload);
                    optionsDialog.SetCustomTitle(t);

                    // Options to display for the dialog
                    string[] options = new string[]
                                           {
                                               this.Resources.GetString(Resource.String.button_cancel),
                                               this.Resources.GetString(Resource.String.button_ok)
                                           };

                    // Response handler for when the user selects an option
                    optionsDialog.SetItems(
                        options,
                        async (Object sender2, DialogClickEventArgs e2) =>
                        {
                            // OK is index 1. A Reorder interaction is registered with the order
                            // id, then SetCart rebuilds the cart from a copy of the grouped rows
                            // and, when that works, leaves this screen for StartActivity.
                            if (e2.Which == 1)
                            {
                                Core.Client.Enums.InteractionType fin = Core.Client.Enums.InteractionType.Reorder;
                                Dictionary<string, string> args2 = new Dictionary<string, string>();
                                args2.Add("OrderId", Helper.LastSelectedOrder.Id);
                                DataServices.RegisterInteraction(fin, args2);

                                StartLoading();
                                await SetCart(new ObservableCollection<OrderItem>(_order.Items));
                                StopLoading();
                            }
                        });

                    var dialog = optionsDialog.Create();
                    dialog.Show();
                };
                reloadOrder.Visibility = ViewStates.Visible;
            }
            else
            {
                reloadOrder.Visibility = ViewStates.Gone;
            }

            // When CanCancelOrder is false this view is left as the layout declares it.
            if (_order.CanCancelOrder)
            {
                TextView cancelOrder = FindViewById<TextView>(Resource.Id.cancelOrder);
                cancelOrder.Visibility = ViewStates.Visible;
                cancelOrder.Clickable = true;
                cancelOrder.Click += (sender, e) =>
                {
                    if (!Helper.HasInternetConnectivity)
                    {
                        Toast(Resource.String.NoInternetConnection, ToastType.Error);
                        return;
                    }

                    Android.App.AlertDialog.Builder optionsDialog = new Android.App.AlertDialog.Builder(this);
                    optionsDialog.SetTitle(this.Resources.GetString(Resource.String.order_cancelquestion));

                    // Options to display for the dialog
                    string[] options = new string[]
                                           {
                                               this.Resources.GetString(Resource.String.button_cancel),
                                               this.Resources.GetString(Resource.String.button_ok)
                                           };

                    // Response handler for when the user selects an option
                    optionsDialog.SetItems(
                        options,
                        async (Object sender2, DialogClickEventArgs e2) =>
                        {
                            if (e2.Which == 1)
                            {
                                StartLoading();
                                // Cancellation is sent as a status update: RejectedByCustomer with
                                // reason CustomerAbandonedTransaction, approved by the signed-in
                                // user.
                                ApprovalObject final = new ApprovalObject
                                {
                                    OrderId = _order.Id,
                                    ConfirmationCode = _order.ConfirmationCode,
                                    Status = OrderStatus.RejectedByCustomer,
                                    ApproverId = Helper._fenvolixService.CurrentState.Profile.Id,
                                    Reason = Reason.CustomerAbandonedTransaction,
                                    ReasonComment = string.Empty
                                };

                                // On success the order is marked for redraw and the screen closes;
                                // on failure the screen stays with an error toast. Loading stops
                                // in both cases.
                                bool success = await DataServices.UpdateOrder(_order.Id, final);
                                if (success)
                                {
                                    Helper.RedrawOneOrder = _order.Id;
                                    Finish();
                                    Toast(Resource.String.order_cancelsuccess, ToastType.Success);
                                }
                                else
                                {
                                    Toast(Resource.String.order_canceled, ToastType.Error);
                                }

                                StopLoading();
                            }
                        });

                    var dialog = optionsDialog.Create();
                    dialog.Show();
                };
            }

            TextView changePayment = FindViewById<TextView>(Resource.Id.changePayment);
            changePayment.Clickable = true;
            // Starts the payment change; OnResume reads the flag and the saved business back when
            // the picker returns. The businesses are reloaded so the order's business can become
            // Helper.LastSelectedBusiness for the picker; if it is not in the list, reading
            // Locations[0] below throws. The picker receives only the first location's id.
            changePayment.Click += async (sender, e) =>
            {
                _changePayment = true;

                _lastBusiness = Helper.LastSelectedBusiness;
                StartLoading();
                await DataServices.LoadFastBusinesses();
                StopLoading();
                Helper.LastSelectedBusiness = Helper.globalBusinessList.Where(b => b.Id == _order.BusinessId)
                    .FirstOrDefault();

                Intent intent = new Intent(this, typeof(PaymentMethodsActivity));
                intent.PutExtra("PartOfOrder", true);
                intent.PutExtra("StoreLocationId", Helper.LastSelectedBusiness.Locations[0].Id);
                intent.PutExtra("ReturnToParent", true);
                StartActivity(intent);
            };

            // An order waiting for payment can always change its payment method, whatever the
            // server sent in CanChangePaymentMethod. The click handler above is attached either
            // way; only the visibility decides whether the button can be reached.
            if (_order.Status == OrderStatus.WaitingForPayment)
            {
                _order.CanChangePaymentMethod = true;
            }

            if (_order.CanChangePaymentMethod)
            {
                changePayment.Visibility = ViewStates.Visible;
            }
            else
            {
                changePayment.Visibility = ViewStates.Gone;
            }

            ImageView typeImage = FindViewById<ImageView>(Resource.Id.typeImage);
            // Only delivery orders change the type icon; other types keep the layout's image.
            if (_order.Type == OrderType.Delivery)
            {
                typeImage.SetImageResource(Resource.Drawable.delivery);
            }

            TextView paymentText = FindViewById<TextView>(Resource.Id.paymentText);
            CustomImageViewAsync paymentImage = FindViewById<CustomImageViewAsync>(Resource.Id.paymentImage);

            // A configured payment option shows its own name and image. Otherwise the payment type
            // decides, and card payments fall to the brand switch, which matches exact brand
            // strings; an unlisted brand sets no text or image here.
            if (!string.IsNullOrEmpty(_order.PaymentOptionId))
            {
                paymentText.Text = _order.PaymentName;
                FFImageLoading.ImageService.Instance.LoadUrl(_order.PaymentImageUrl)
                    .Into(paymentImage);
            }
            else if (_order.PaymentType == PaymentType.CashOnDelivery)
            {
                paymentImage.SetImageResource(Resource.Drawable.cash_icon);
                paymentText.Text = Resources.GetString(Resource.String.cash_at_pickup);
            }
            else if (_order.PaymentType == PaymentType.ATHMovil)
            {
                paymentImage.SetImageResource(Resource.Drawable.ath_logo);
                paymentText.Text = "ATH Movil";
            }
            else if (_order.PaymentType == PaymentType.ATHCash)
            {
                paymentImage.SetImageResource(Resource.Drawable.ath_cash_logo);
                paymentText.Text = "ATH";
            }
            else if (_order.PaymentType == PaymentType.Paypal)
            {
                paymentImage.SetImageResource(Resource.Drawable.paypal_logo);
                paymentText.Text = "PayPal";
            }
            else if (_order.PaymentType == PaymentType.NetDue)
            {
                paymentText.Text = Resources.GetString(Resource.String.payment_netdue);
            }
            else
            {
                switch (_order.Brand)
                {
                    case "Visa":
                        paymentImage.SetImageResource(Resource.Drawable.visa);
                        paymentText.Text = "Visa-" + _order.CardNumber;
                        break;
                    case "MasterCard":
                        paymentImage.SetImageResource(Resource.Drawable.mastercard);
                        paymentText.Text = "MasterCard-" + _order.CardNumber;
                        break;
                    case "American Express":
                        paymentImage.SetImageResource(Resource.Drawable.amex);
                        paymentText.Text = "Amex-" + _order.CardNumber;
                        break;
                    case "Diners Club":
                        paymentImage.SetImageResource(Resource.Drawable.diners);
                        paymentText.Text = "Diners Club-" + _order.CardNumber;
                        break;
                    case "Discover":
                        paymentImage.SetImageResource(Resource.Drawable.discover);
                        paymentText.Text = "Discover-" + _order.CardNumber;
                        break;
                }
            }

            TextView storeLabel = FindViewById<TextView>(Resource.Id.storeLabel);
            TextView timeLabel = FindViewById<TextView>(Resource.Id.timeLabel);
            storeLabel.Text = _order.BusinessName;
            // Shows the date and the time one hour after the desired time, both after ToAstTime. A
            // desired time that converts to 2:00 PM ends the label with 3:00 PM in the device's
            // short time format.
            timeLabel.Text = _order.DesiredDateTime.ToAstTime().ToShortDateString() + " " +
                             _order.DesiredDateTime.ToAstTime().AddHours(1).ToShortTimeString();

            TextView statusLabel = FindViewById<TextView>(Resource.Id.statusLabel);
            OrderStatusConverter(statusLabel, _order.Status);

            // Delivery orders show the customer location and the delivery fee; other types hide
            // both boxes.
            if (_order.Type == OrderType.Delivery)
            {
                TextView itemLabel = FindViewById<TextView>(Resource.Id.itemLabel);
                itemLabel.Text = _order.CustomerLocationName;
                TextView deliveryFee = FindViewById<TextView>(Resource.Id.delivery_fee);
                deliveryFee.Text = _order.DeliveryTotal.ToString("C");
            }
            else
            {
                LinearLayout delBox = FindViewById<LinearLayout>(Resource.Id.deliverBox);
                delBox.Visibility = ViewStates.Gone;

                LinearLayout delFee = FindViewById<LinearLayout>(Resource.Id.deliverFee);
                delFee.Visibility = ViewStates.Gone;
            }

            // The discount code and the discount amount have separate rows, each hidden on its own
            // when the code is empty or the amount is zero.
            if (!string.IsNullOrEmpty(_order.DiscountCode))
            {
                TextView discountLabel = FindViewById<TextView>(Resource.Id.discountCode);
                discountLabel.Text = _order.DiscountCode;
            }
            else
            {
                LinearLayout durBox = FindViewById<LinearLayout>(Resource.Id.discount);
                durBox.Visibility = ViewStates.Gone;
            }

            // A nonzero discount is wrapped in parentheses as a deduction, so 2.5 shows as ($2.50)
            // under a US culture.
            if (_order.DiscountAmount == 0)
            {
                LinearLayout discountContainer = FindViewById<LinearLayout>(Resource.Id.discountContainer);
                discountContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                TextView discountAmount = FindViewById<TextView>(Resource.Id.discountAmount);
                discountAmount.Text = "(" + _order.DiscountAmount.ToString("C") + ")";
            }

            // Processing fee and donation rows are hidden when zero, otherwise shown in currency
            // format.
            if (_order.ProcessingFee == 0)
            {
                LinearLayout processingContainer = FindViewById<LinearLayout>(Resource.Id.processingContainer);
                processingContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                TextView processingTotal = FindViewById<TextView>(Resource.Id.processingTotal);
                processingTotal.Text = _order.ProcessingFee.ToString("C");
            }

            if (_order.DonationAmount == 0)
            {
                LinearLayout donationContainer = FindViewById<LinearLayout>(Resource.Id.donationContainer);
                donationContainer.Visibility = ViewStates.Gone;
            }
            else
            {
                TextView donationTotal = FindViewById<TextView>(Resource.Id.donationTotal);
                donationTotal.Text = _order.DonationAmount.ToString("C");
            }

            // A delivery fee carrying any state or municipal tax gets a trailing asterisk on its
            // label, and tapping the label shows those two taxes, municipal first.
            if (_order.DeliveryStateTax > 0 || _order.DeliveryMunicipalTax > 0)
            {
                TextView deliveryFee = FindViewById<TextView>(Resource.Id.delivery_fee_label);
                deliveryFee.Text = deliveryFee.Text + " *";
                deliveryFee.Click += (arg2222, args) =>
                    {
                        ShowDeliveryTaxPopup(_order.DeliveryMunicipalTax, _order.DeliveryStateTax);
                    };
            }

            TextView subTotalAmount = FindViewById<TextView>(Resource.Id.subTotalAmount);
            TextView municipalTax = FindViewById<TextView>(Resource.Id.municipalTax);
            TextView stateTax = FindViewById<TextView>(Resource.Id.stateTax);
            TextView finalTotal = FindViewById<TextView>(Resource.Id.finalTotal);

            // Subtotal, taxes and total are the server's values in the device's currency format;
            // nothing is recomputed here.
            subTotalAmount.Text = _order.SubTotal.ToString("C");
            municipalTax.Text = _order.MunicipalTax.ToString("C");
            stateTax.Text = _order.StateTax.ToString("C");
            finalTotal.Text = _order.OrderTotal.ToString("C");

            _voidedItems = new ObservableCollection<OrderItem>();
            _unVoidedItems = new ObservableCollection<OrderItem>();

            // Splits the grouped rows, not the raw items, by IsVoided and sums their Amount. Rows
            // with Amount 1, 2 and 0.75 give 3.75, shown as 4 by the N0 format. The voided label
            // is only written when its sum is above 0.
            foreach (var item in orders2)
            {
                if (item.IsVoided)
                {
                    _voidedItems.Add(item);
                    _voidedAmount += item.Amount;
                }
                else
                {
                    _unVoidedItems.Add(item);
                    _unvoidedAmount += item.Amount;
                }
            }
            var layoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            CartItemsLayout.SetLayoutManager(layoutManager);


            // Voided rows go to CartVoidedItemsLayout and the others to CartItemsLayout, each
            // through its own OrderItemsAdapter.
            OrderItemsAdapter adapter = new OrderItemsAdapter(this, _voidedItems);
            var adapter1 = new OrderItemsAdapter(this, _unVoidedItems);
            CartVoidedItemsLayout.SetAdapter(adapter);
            CartItemsLayout.SetAdapter(adapter1);



            TextView unvoidAmTextView = FindViewById<TextView>(Resource.Id.UnvoidedTextView);
            TextView voidAmTextView = FindViewById<TextView>(Resource.Id.VoidedTextView);

            // N0 shows the counts without decimals and with group separators.
            unvoidAmTextView.Text = this.GetString(Resource.String.unanulated) + ": " +
                _unvoidedAmount.ToString("N0");
            if (_voidedAmount > 0)
            {
                voidAmTextView.Text = this.GetString(Resource.String.annulled) + ": " +
                       _voidedAmount.ToString("N0");
            }

        }

        /// <summary>
        /// Prepares a follow-up pickup order that references this one and opens the department
        /// screen to fill it. The order's business must be found after LoadFastBusinesses, since
        /// its Id is read right after building the order. Loading stops and the question popup
        /// closes just before the next screen starts; this activity stays open underneath.
        /// </summary>
        private async Task OpenAdditionalOrder()
        {
            await DataServices.LoadFastBusinesses();
            Helper.LastSelectedBusiness = Helper.globalBusinessList.FirstOrDefault(b => b.Id == _order.BusinessId);

            // ForceBypassMinimum is set on the new order. TimePref is the MM/dd/yyyy date and
            // start time followed by the end time one hour later, both after ToAstTime, so a start
            // of 02:00 PM ends with "02:00 PM 03:00 PM".
            NewOrder order = new NewOrder()
            {
                BusinessId = _order.BusinessId,
                ReferenceOrderId = _order.Id,
                LocationId = _order.BusinessId,
                CustomerId = Helper._fenvolixService.CurrentState.Profile.Id,
                Type = OrderType.Pickup,
                ForceBypassMinimum = true,
                DesiredDateTime = _order.DesiredDateTime,
                TimePref =
                    _order.DesiredDateTime.ToAstTime().ToString("MM/dd/yyyy hh:mm tt")
                    + " "
                    + _order.DesiredDateTime.ToAstTime().AddHours(1)
                        .ToString("hh:mm tt")
            };
            // Stored in Helper.finalOrder, the same field the add-items cart check reads.
            Helper.finalOrder = order;
            await DataServices.LoadBusinessDynamicDepartments(Helper.LastSelectedBusiness.Id);

            StopLoading();

            HideQuestionPopup();
            Intent intent = new Intent(this, typeof(DynamicDepartmentsActivity));
            StartActivity(intent);
        }

        /// <summary>
        /// Rebuilds the cart from the given rows using current menu data fetched by confirmation
        /// code. Each row whose MenuItemId matches an available menu item is added; missing or
        /// unavailable items are skipped. Only top-level rows are read, so their sides and add-ons
        /// are not copied. Each row has its own try, so a failure on one item skips just that item,
        /// and any other failure shows the try-again toast and stays here.
        /// </summary>
        private async Task SetCart(ObservableCollection<OrderItem> lookAt)
        {
            try
            {
                StartLoading();
                var response = await Helper._fenvolixService.SendAsync<GetReorderItemsRequest, FenvolixPageData<MenuItem>>(
                                   new GetReorderItemsRequest(_order.ConfirmationCode));
                StopLoading();

                var menuItems = response.DeserializedResponse.Data.Results;
                String dsd = JsonConvert.SerializeObject(menuItems);
                int count = 0;

                // The cart is cleared only after the fetch and its result have been read, so a
                // failed fetch leaves the existing cart untouched.
                General.ClearCart();

                foreach (var item in lookAt)
                {
                    try
                    {
                        var find = menuItems.Where((i) => i.Id == item.MenuItemId)
                            .FirstOrDefault();

                        if (find != null && find.IsAvailable)
                        {
                            count++;

                            OrderItemModel ordItem = new OrderItemModel();
                            ordItem.MunTaxPct = find.MunTaxPct;
                            ordItem.StateTaxPct = find.StateTaxPct;

                            // Zero means unset for these three values: step and minimum default to
                            // 1, maximum to 10.
                            ordItem.StepAmount = find.StepAmount;
                            if (ordItem.StepAmount == 0)
                            {
                                ordItem.StepAmount = 1;
                            }

                            ordItem.MinQuantity = find.MinQuantity;
                            if (ordItem.MinQuantity == 0)
                            {
                                ordItem.MinQuantity = 1;
                            }

                            ordItem.MaxQuantity = find.MaxQuantity;
                            if (ordItem.MaxQuantity == 0)
                            {
                                ordItem.MaxQuantity = 10;
                            }

                            ordItem.ItemId = find.Id;
                            ordItem.Name = find.Name;
                            ordItem.isEBT = find.isEBT;
                            ordItem.Description = find.Description;
                            // Prices come from the first ItemPricings entry, rounded to cents with
                            // midpoints away from zero, so 2.345 becomes 2.35; an item with no
                            // pricing throws here and is skipped.
                            ordItem.Price = Math.Round(Convert.ToDecimal(find.ItemPricings[0].Price), 2, MidpointRounding.AwayFromZero);
                            ordItem.PriceWithTax = Math.Round(find.ItemPricings[0].PriceWithTax, 2, MidpointRounding.AwayFromZero);
                            ordItem.TaxRule = find.TaxRule;
                            ordItem.IsAlcoholicBeverage = find.IsAlcoholicBeverage;
                            ordItem.RequiresId = find.RequiresId;
                            ordItem.ItemImage = find.ImageUrl;
                            ordItem.Brand = find.Brand;
                            ordItem.WeightType = find.WeightType;
                            // WeightDescriptor holds the weight type's name only for random-weight
                            // items, otherwise an empty string.
                            if (find.HasRandomWeight)
                            {
                                ordItem.WeightDescriptor = find.WeightType.ToString();
                            }
                            else
                            {
                                ordItem.WeightDescriptor = string.Empty;
                            }

                            ordItem.HasRandomWeight = find.HasRandomWeight;

                            // Tax is recomputed from the price and the global rates in
                            // CurrentState, not from the item's MunTaxPct and StateTaxPct. With
                            // Price 4.00 and a state rate of 0.105, StateTax is 0.42. Both applies
                            // both rates, Municipal or State only one, and any other rule sets
                            // both to 0.
                            if (find.TaxRule == ApplicableTax.Both)
                            {
                                ordItem.MunicipalTax = Math.Round(
                                    ordItem.Price * (decimal)Helper._fenvolixService.CurrentState.MunicipalTax,
                                    2,
                                    MidpointRounding.AwayFromZero);
                                ordItem.StateTax = Math.Round(
                                    ordItem.Price * (decimal)Helper._fenvolixService.CurrentState.StateTax,
                                    2,
                                    MidpointRounding.AwayFromZero);
                            }
                            else if (find.TaxRule == ApplicableTax.Municipal)
                            {
                                ordItem.MunicipalTax = Math.Round(
                                    ordItem.Price * (decimal)Helper._fenvolixService.CurrentState.MunicipalTax,
                                    2,
                                    MidpointRounding.AwayFromZero);
                            }
                            else if (find.TaxRule == ApplicableTax.State)
                            {
                                ordItem.StateTax = Math.Round(
                                    ordItem.Price * (decimal)Helper._fenvolixService.CurrentState.StateTax,
                                    2,
                                    MidpointRounding.AwayFromZero);
                            }
                            else
                            {
                                ordItem.MunicipalTax = 0;
                                ordItem.StateTax = 0;
                            }

                            // A fractional amount is rounded up to a whole unit, so 1.2 becomes 2,
                            // and the cart counter grows by the same number.
                            ordItem.Amount = (int)Math.Ceiling(item.Amount);
                            // BusinessId comes from Helper.orderingBusinessId, not from the order.
                            ordItem.BusinessId = Helper.orderingBusinessId;
                            ordItem.ItemImage = find.ImageUrl;
                            ordItem.PriceDescription = find.ItemPricings[0].InternalDescription;

                            // Reads Helper.LastSelectedBusiness as it is before this method
                            // refreshes it after the loop; if the read throws, the model's default
                            // stays.
                            try
                            {
                                ordItem.AcceptsSubstitute = Helper.LastSelectedBusiness.Locations[0].SubsSelectedByDefault;
                            }
                            catch (Exception ex)
                            {
                            }

                            Helper.globalCartItemsList.Add(ordItem);
                            Helper.ItemsInCart += ordItem.Amount;

                            MenuItemInteraction interaction = new MenuItemInteraction()
                            {
                                Type = Core.Client.Enums.InteractionType.Reorder,
                                MenuItemId = ordItem.ItemId
                            };

                            // Each added item reports a Reorder interaction on a pool thread that
                            // is not awaited; nothing is sent without a network and any error is
                            // ignored.
                            _ = Task.Run(async () =>
                            {
                                try
                                {
                                    if (General.IsNetworkPresent())
                                    {
                                        await Helper._fenvolixService.SendAsync<CreateMenuItemInteractionRequest>(
                                            new CreateMenuItemInteractionRequest(interaction));
                                    }
                                }
                                catch (Exception e)
                                {
                                }
                            });
                        }
                    }
                    catch (Exception e)
                    {
                    }
                }

                // After the loop the order's business becomes Helper.LastSelectedBusiness, the
                // cart is saved, and the app returns to StartActivity.
                await DataServices.LoadFastBusinesses();
                Helper.LastSelectedBusiness = Helper.globalBusinessList
                    .Where(b => b.Id == _order.BusinessId)
                    .FirstOrDefault();

                General.SaveCart();

                Toast(Resource.String.reorder_notice, ToastType.Success);
                Intent backToStart = new Intent(this, typeof(StartActivity));
                // ClearTop with SingleTop reuses an existing StartActivity in the task and closes
                // the screens above it, including this one.
                backToStart.AddFlags(ActivityFlags.ClearTop);
                backToStart.AddFlags(ActivityFlags.SingleTop);
                StartActivity(backToStart);
                Finish();
            }
            catch (Exception ex)
            {
                Toast(Resource.String.General_TryAgain, ToastType.Error);
            }
        }

        /// <summary>
        /// Opens the friend picker: fetches the friends on a pool thread, then on the UI thread
        /// fills the adapter from Helper.globalFriendsList, stops loading and slides the backdrop
        /// from the screen height to the top in 200 ms.
        /// </summary>
        private void ShowFriendList()
        {
            StartLoading();
            _ = Task.Run(
                async () =>
                    {
                        await DataServices.GetFriendsList();

                        RunOnUiThread(
                            () =>
                                {
                                    FriendListAdapter.List = Helper.globalFriendsList;
                                    FriendListAdapter.NotifyDataSetChanged();
                                    StopLoading();
                                    ObjectAnimator animation =
                                        ObjectAnimator.OfFloat(ShareOrderPopup, "y", new float[2]
                                                                                         {
                                                                                        MainApplication.ScreenHeight,
                                                                                        0f
                                                                                         });
                                    animation.SetDuration(200);
                                    animation.Start();
                                    ShareOrderPopup.Visibility = ViewStates.Visible;
                                });
                    });
        }

        /// <summary>
        /// Shares this order with the chosen friend. The picker closes at once, ShareOrder runs on
        /// a pool thread and its result is handled on the UI thread: success marks the order for
        /// redraw and closes the screen, failure shows the try-again toast.
        /// </summary>
        public void ChooseFriend(Friend friend)
        {
            try
            {
                HideFriendList();
                StartLoading();
                _ = Task.Run(
                    async () =>
                        {
                            var response = await DataServices.ShareOrder(_order.Id, friend.Id);
                            RunOnUiThread(
                                () =>
                                    {
                                        if (response.IsSuccess)
                                        {
                                            Helper.RedrawOneOrder = _order.Id;

                                            StopLoading();
                                            Finish();
                                        }
                                        else
                                        {
                                            Toast(Resource.String.General_TryAgain, ToastType.Error);
                                            StopLoading();
                                        }
                                    });
                        });
            }
            catch (Exception ex)
            {
                Toast(Resource.String.General_TryAgain, ToastType.Error);
                StopLoading();
            }
        }

        /// <summary>
        /// Slides the backdrop down by the screen height in 200 ms and hides it only when the
        /// animation ends, so it stays visible while moving.
        /// </summary>
        private void HideFriendList()
        {
            ObjectAnimator animation = ObjectAnimator.OfFloat(ShareOrderPopup, "y", new float[2] { 0f, MainApplication.ScreenHeight });
            animation.SetDuration(200);
            animation.AnimationEnd += (sender, e) =>
                {
                    ShareOrderPopup.Visibility = ViewStates.Gone;
                };
            animation.Start();
        }

        /// <summary>
        /// Handles the result of the claim picker, the only activity this screen starts for a
        /// result. Anything but Result.Ok is ignored, and claimType, not requestCode, picks the
        /// claim kind.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                if (claimType == 0)
                {
                    // The picker returns a JSON map from row to checked flag under "vals"; only
                    // rows marked true are submitted, and a null map submits nothing.
                    var values = JsonConvert.DeserializeObject<Dictionary<OrderItem, bool>>(
                        data.GetStringExtra("vals"));

                    if (values != null)
                    {
                        StartLoading();
                        // The response Message is shown in an alert on success and in a toast on
                        // failure.
                        var response = await DataServices.SubmitProductsClaim(
                                           _order,
                                           values.Where(k => k.Value == true).Select(k => k.Key));
                        StopLoading();
                        if (response.IsSuccess)
                        {
                            Alert(Constants.AppName, response.Message, "ok");
                            // Blocks a second claim from this screen: the refund click now shows
                            // the limit message. The flag is changed only on the in-memory order.
                            _order.CanSubmitClaim = false;
                        }
                        else
                        {
                            Toast(response.Message, ToastType.Error);
                        }
                    }
                }
                else if (claimType == 1)
                {
                    StartLoading();
                    // A charges claim submits the order only; data is not read on this path.
                    var response = await DataServices.SubmitRefundClaim(_order);
                    StopLoading();
                    if (response.IsSuccess)
                    {
                        Alert(Constants.AppName, response.Message, "ok");
                        _order.CanSubmitClaim = false;
                    }
                    else
                    {
                        Toast(response.Message, ToastType.Error);
                    }
                }
            }
        }
    }
}
