/*
 * Shows the order about to be placed and sends it. OnResume and the closing of the coupon or
 * rewards popup both call Draw. Draw recomputes every amount through Totals from
 * Helper.globalCartItemsList, Helper.finalOrder and Helper.Coupon, so the screen keeps no amounts
 * of its own. PlaceOrder runs Totals once more, copies the results and the cart onto
 * Helper.finalOrder and sends it. Only when the reply carries data does it clear the local and
 * cloud carts, reset the coupon and the pending order, and restart at the home screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The order before it is sent: store, service, time, payment, the cart's lines and the
    /// totals (taxes per line by its tax rule, delivery, coupon, rewards, donation). A coupon
    /// (ShowCoupon) and rewards (ShowLoyalty) can be applied here; placing the order sends
    /// Helper.finalOrder (CreateOrderRequest), empties the cart and goes home.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class OverviewActivity : SyvatorActivity
    {
        /// <summary>
        /// Holds one TextView per cart line; Draw empties and refills it on every redraw.
        /// </summary>
        LinearLayout _itemsLayout;

        public OverviewActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            ShouldHideCart = true;
            BarTitleResource = Resource.String.title_overview;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_overview, null, false);
            ContentView.AddView(view);

            _itemsLayout = FindViewById<LinearLayout>(Resource.Id.overviewItemsLayout);

            var couponButton = FindViewById<Button>(Resource.Id.overviewCouponButton);
            couponButton.Text = Resources.GetString(Resource.String.overview_coupon);
            couponButton.Click += (sender, e) =>
            {
                ShowCoupon();
                DrawWhenClosed(FindViewById(Resource.Id.CouponView));
            };

            var rewardsButton = FindViewById<Button>(Resource.Id.overviewRewardsButton);
            rewardsButton.Text = Resources.GetString(Resource.String.overview_rewards);
            // The rewards button is hidden unless the current state enables rewards, so
            // ShowLoyalty is reachable only in that case.
            rewardsButton.Visibility = Helper._fenvolixService.CurrentState.ShowRewards ? ViewStates.Visible : ViewStates.Gone;
            rewardsButton.Click += async (sender, e) =>
            {
                StartLoading();
                // Reward options are fetched against the subtotal as it stands now, before any
                // coupon or earlier rewards are taken off.
                var rewards = await DataServices.FetchRewardOptions(Totals().Subtotal);
                StopLoading();
                ShowLoyalty(rewards);
                // The watcher is attached after ShowLoyalty, like the coupon one after ShowCoupon,
                // so the popup's own closing triggers the redraw that brings in the new rewards
                // amount.
                DrawWhenClosed(FindViewById(Resource.Id.LoyaltyView));
            };

            var placeOrderButton = FindViewById<Button>(Resource.Id.overviewPlaceOrderButton);
            placeOrderButton.Text = Resources.GetString(Resource.String.overview_place_order);
            placeOrderButton.Click += async (sender, e) =>
            {
                await PlaceOrder();
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Redrawing on every resume picks up changes made on other screens, such as a
            // different card or service, since all data is read from the shared Helper state.
            Draw();
        }

        /// <summary>
        /// The order's amounts from the cart: each line is its amount times its price and its
        /// add-ons' prices; its municipal and state taxes are that times the item's rates (as its
        /// tax rule says), rounded to cents.
        /// </summary>
        (decimal Subtotal, decimal MunicipalTax, decimal StateTax, decimal Delivery, decimal Discount, decimal Total) Totals()
        {
            decimal subtotal = 0, municipal = 0, state = 0;
            foreach (var item in Helper.globalCartItemsList)
            {
                // Add-on prices are per unit of the item, so their sum is multiplied by the item
                // amount. For example, amount 2, price 3.50 and one add-on at 0.75 x 1 give 7.00 +
                // 1.50 = 8.50.
                var line = item.Amount * item.Price + item.AddOns.Sum(a => a.Price * a.Amount) * item.Amount;
                subtotal += line;
                if (item.TaxRule == ApplicableTax.Both || item.TaxRule == ApplicableTax.Municipal)
                {
                    // Tax is rounded per line, not on the total. With a rate of 0.01 the 8.50 line
                    // gives 0.085, which AwayFromZero rounds to 0.09, and that rounded figure is
                    // what gets added.
                    municipal += Math.Round(line * (decimal)item.MunTaxPct, 2, MidpointRounding.AwayFromZero);
                }
                // An item with the Both rule is taxed at both rates, each rounded on its own.
                if (item.TaxRule == ApplicableTax.Both || item.TaxRule == ApplicableTax.State)
                {
                    state += Math.Round(line * (decimal)item.StateTaxPct, 2, MidpointRounding.AwayFromZero);
                }
            }

            var order = Helper.finalOrder;
            // Only the Delivery and DeliDelivery types carry a fee; every other type counts zero
            // even if DeliveryTotal holds a value.
            var delivery = order.Type == OrderType.Delivery || order.Type == OrderType.DeliDelivery ? order.DeliveryTotal : 0;

            decimal discount = 0;
            var coupon = Helper.Coupon;
            if (coupon != null)
            {
                if (coupon.Type == CouponType.PercentDiscount)
                {
                    // Coupon.Value is taken as a percentage of the subtotal: value 10 on 8.50
                    // gives 0.85.
                    discount = Math.Round(subtotal * coupon.Value / 100, 2, MidpointRounding.AwayFromZero);
                }
                else if (coupon.Type == CouponType.FreeDelivery || coupon.Type == CouponType.Delivery)
                {
                    // FreeDelivery removes the whole fee. A Delivery coupon is capped at the fee:
                    // value 5 with a 3.00 fee discounts 3.00, and with no fee it discounts 0.
                    discount = coupon.Type == CouponType.FreeDelivery ? delivery : Math.Min(coupon.Value, delivery);
                }
                else
                {
                    // Any other coupon type is a fixed amount capped at the subtotal, so it never
                    // exceeds the goods' value.
                    discount = Math.Min(coupon.Value, subtotal);
                }
            }

            // The clamp keeps the total from going negative, and the donation is added after it,
            // so a donation is always charged. For example, 8.50 + 0.09 + 3.00 - 3.00 - 10.00
            // rewards clamps to 0, and a 1.00 donation then makes the total 1.00.
            var total = Math.Max(0, subtotal + municipal + state + delivery - discount - order.RewardsAmount) + order.DonationAmount;
            return (subtotal, municipal, state, delivery, discount, total);
        }

        /// <summary>
        /// Shows the order as it stands.
        /// </summary>
        void Draw()
        {
            try
            {
                var order = Helper.finalOrder;
                var totals = Totals();

                FindViewById<TextView>(Resource.Id.overviewStoreName).Text = Helper.LastSelectedBusiness.Name;
                // The service shows the enum's name. The delivery address is appended only for the
                // Delivery type and only when a location is selected, so DeliDelivery shows no
                // address.
                var service = order.Type.ToString();
                if (order.Type == OrderType.Delivery && Helper.LastSelectedLocation != null)
                {
                    service += ": " + Helper.LastSelectedLocation.Name + ", " + Helper.LastSelectedLocation.AddressLine;
                }
                FindViewById<TextView>(Resource.Id.overviewService).Text = service;
                FindViewById<TextView>(Resource.Id.overviewTime).Text = order.DesiredDateTime.ToAstTime().ToString("ddd MMM d, hh:mm tt");
                var card = Helper.LastSelectedCard;
                // No card shows an empty text. A card without Last4 shows its nickname; otherwise
                // the text is brand plus the last four digits.
                FindViewById<TextView>(Resource.Id.overviewPayment).Text = card == null ? "" : string.IsNullOrEmpty(card.Last4) ? card.Nickname : card.Brand + " " + card.Last4;

                // Draw runs many times per screen, so old rows must be removed first or the list
                // would grow with each redraw.
                _itemsLayout.RemoveAllViews();
                foreach (var item in Helper.globalCartItemsList)
                {
                    // The price shown here is amount times unit price only. Each add-on follows on
                    // its own line, priced per unit times the item amount, so the rows add up to
                    // the line total used by Totals.
                    var text = item.Amount.ToString("0.#####") + " x " + (item.Brand + " " + item.Name).Trim() + "  " + (item.Amount * item.Price).ToString("C");
                    if (!string.IsNullOrEmpty(item.SpecialInstruction))
                    {
                        text += "\n  " + item.SpecialInstruction;
                    }
                    foreach (var addOn in item.AddOns)
                    {
                        text += "\n  + " + addOn.Name + "  " + (addOn.Price * addOn.Amount * item.Amount).ToString("C");
                    }
                    _itemsLayout.AddView(new TextView(this) { Text = text });
                }

                SetLine(Resource.Id.overviewSubtotal, Resources.GetString(Resource.String.subTotal), totals.Subtotal, true);
                SetLine(Resource.Id.overviewTax, Resources.GetString(Resource.String.tax), totals.MunicipalTax + totals.StateTax, true);
                SetLine(Resource.Id.overviewDelivery, Resources.GetString(Resource.String.delivery_fee), totals.Delivery, order.Type == OrderType.Delivery || order.Type == OrderType.DeliDelivery);
                // Discount and rewards are shown as negative amounts, and each line is hidden when
                // it doesn't apply.
                SetLine(Resource.Id.overviewDiscount, Resources.GetString(Resource.String.overview_discount) + (Helper.Coupon == null ? "" : " (" + Helper.Coupon.Code + ")"), -totals.Discount, Helper.Coupon != null);
                SetLine(Resource.Id.overviewRewards, Resources.GetString(Resource.String.overview_rewards_line), -order.RewardsAmount, order.RewardsAmount > 0);
                SetLine(Resource.Id.overviewDonation, Resources.GetString(Resource.String.overview_donation) + " " + order.CharityName, order.DonationAmount, order.DonationAmount > 0);
                // The total line comes from Totals, so it reflects the clamp and the donation
                // exactly as they will be sent.
                SetLine(Resource.Id.overviewTotal, Resources.GetString(Resource.String.total), totals.Total, true);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Formats one summary line as currency and shows or hides it; hidden lines are still
        /// filled in.
        /// </summary>
        void SetLine(int id, string label, decimal amount, bool shown)
        {
            var line = FindViewById<TextView>(id);
            line.Text = label + ": " + amount.ToString("C");
            line.Visibility = shown ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Draws the order again once the popup (coupon or rewards) has closed, since applying one
        /// changes the totals: the window's layout after the popup was hidden.
        /// </summary>
        void DrawWhenClosed(View popup)
        {
            // The handler is declared first as null so the lambda can refer to itself and
            // unsubscribe.
            EventHandler closed = null;
            closed = (sender, e) =>
            {
                // Global layout fires on every layout pass, including while the popup is still
                // open. Acting only once it is no longer visible gives one redraw per opening,
                // after which the handler removes itself.
                if (popup.Visibility != ViewStates.Visible)
                {
                    popup.ViewTreeObserver.GlobalLayout -= closed;
                    Draw();
                }
            };
            popup.ViewTreeObserver.GlobalLayout += closed;
        }

        /// <summary>
        /// Sends the order with its lines and amounts. Once the server takes it, the cart is
        /// emptied (here and in the cloud) and the home screen shows the order.
        /// </summary>
        async Task PlaceOrder()
        {
            // Nothing is computed or changed when offline, so the order stays as it is for a later
            // attempt.
            if (!Helper.HasInternetConnectivity)
            {
                Toast(Resource.String.ErrorNetworkConnectivity, ToastType.Error);
                return;
            }

            try
            {
                var totals = Totals();
                var order = Helper.finalOrder;
                // The order gets its own copy of the cart list, so clearing the cart later doesn't
                // empty the list on the sent order.
                order.Items = Helper.globalCartItemsList.ToList();
                order.BusinessId = Helper.LastSelectedBusiness.Id;
                order.CustomerId = Helper._fenvolixService.CurrentState.Profile.Id;
                order.SubTotal = totals.Subtotal;
                order.MunicipalTax = totals.MunicipalTax;
                order.StateTax = totals.StateTax;
                order.TaxTotal = totals.MunicipalTax + totals.StateTax;
                order.DiscountAmount = totals.Discount;
                // These amounts are the ones Draw showed, since both come from the same Totals
                // call on the same state.
                order.OrderTotal = totals.Total;
                order.AppliedCoupon = Helper.Coupon;
                order.CouponId = Helper.Coupon?.Id;
                order.PromoCode = Helper.Coupon?.Code;
                order.AppVersion = global::Version.Plugin.CrossVersion.Current.Version;
                // Each attempt gets a fresh OGuid, so a retry after a failure is sent as a new
                // identifier.
                order.OGuid = Guid.NewGuid().ToString();

                StartLoading();
                var response = await Helper._fenvolixService.SendAsync<CreateOrderRequest, Order>(new CreateOrderRequest(order));
                StopLoading();

                // The attempt counts as failed on an unsuccessful status, on any error text, or
                // when no order comes back. The cart and the order are then left untouched.
                if (!response.IsSuccessStatusCode || !string.IsNullOrEmpty(response.DeserializedResponse?.Error) || response.DeserializedResponse?.Data == null)
                {
                    // The server's error text is shown when there is one; otherwise a generic
                    // checkout failure message is shown.
                    Toast(string.IsNullOrEmpty(response.DeserializedResponse?.Error) ? Resources.GetString(Resource.String.FailedToCheckout) : response.DeserializedResponse.Error, ToastType.Error);
                    return;
                }

                Helper.SubmittedOrder = response.DeserializedResponse.Data;
                DataServices.RegisterInteraction(InteractionType.SubmitOrder);
                Toast(string.Format(Resources.GetString(Resource.String.overview_order_placed), Helper.SubmittedOrder.ConfirmationCode), ToastType.Success);

                // The local cart is cleared only after a successful reply. The cloud cart is
                // cleared in the background without awaiting it, so navigation doesn't wait on it.
                General.ClearCart();
                _ = Task.Run(async () =>
                {
                    await Helper._fenvolixService.SendAsync(new ClearCloudCartRequest());
                });
                Helper.Coupon = null;
                // The next order keeps only the service type, delivery location and delivery fee.
                // Rewards, donation, card data and items start empty because they aren't copied.
                Helper.finalOrder = new NewOrder { Type = order.Type, DeliveryLocationId = order.DeliveryLocationId, DeliveryTotal = order.DeliveryTotal };
                General.SaveOrder();

                // The checkout screens are done with: home becomes the only screen.
                var intent = new Intent(this, typeof(StartActivity));
                // NewTask together with ClearTask drops the whole back stack, so Back cannot
                // return to the already placed order.
                intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                // Loading may have been started before the failure, so it is stopped here as well.
                StopLoading();
                Crashes.TrackError(ex);
                Toast(Resource.String.FailedToCheckout, ToastType.Error);
            }
        }
    }
}
