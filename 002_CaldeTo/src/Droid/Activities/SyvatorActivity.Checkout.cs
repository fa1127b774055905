/*
 * Runs the cart checkout and the three slide-up panels of the same activity: phone activation,
 * coupon entry and loyalty rewards. HandleCheckout totals the cart and then runs ordered gates:
 * connectivity, empty cart, phone confirmation, birth date, age, per-type minimums and the item
 * limit. Each failing gate shows a toast or dialog and returns before any navigation. A passing
 * cart stores the location on Helper.finalOrder and opens the next step. The panels find their
 * views and attach handlers lazily on first show, then reuse them. A verified phone code can call
 * HandleCheckout again, and an accepted coupon or reward is stored on the shared Helper state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities {
    public partial class SyvatorActivity : BaseActivity {
        /// <summary>
        /// Handles the checkout of the cart
        /// Verifies that the needed information is already loaded, such as a confirmed phone number or the birthdate,
        /// and that the order meets the minimum amounts and item limits before moving on
        /// </summary>
        /// <returns>Task</returns>
        private async Task HandleCheckout() {
            // Connectivity is checked before any cart work, so an offline tap changes nothing, not
            // even the items' substitute flags.
            if (!Helper.HasInternetConnectivity) {
                Toast(Resource.String.ErrorNetworkConnectivity, ToastType.Error);
                return;
            }

            decimal subtotal = 0;
            decimal totalTaxAmount1 = 0;
            decimal totalTaxAmount2 = 0;
            decimal totalTaxAmount3 = 0;

            bool checkId = false;
            var maximum = 0;

            // The loop runs before the empty-cart check below; with no items it does nothing, and
            // that check then returns.
            foreach (var cartItem in Helper.globalCartItemsList) {
                // Each checkout resets every item's substitute flag to the first location's
                // default, replacing any earlier per-item value.
                cartItem.AcceptsSubstitute = Helper.LastSelectedBusiness.Locations[0].SubsSelectedByDefault;

                maximum += Math.Max(cartItem.EstimatedPrepTime.Minutes, maximum);
                totalTaxAmount1 += cartItem.Amount;

                decimal price = 0;

                // Add-on prices are multiplied by the line quantity. Example: Price 3.00, Amount 2
                // and one 0.50 add-on give 0.50×2 + 2×3.00 = 7.00 for the line.
                foreach (var item in cartItem.AddOns) {
                    price += item.Price * cartItem.Amount;
                }

                price += cartItem.Amount * cartItem.Price;

                subtotal += price;

                // A single item that is alcoholic or needs ID makes checkId true for the whole
                // order; later items cannot reset it.
                checkId = checkId || cartItem.IsAlcoholicBeverage || cartItem.RequiresId;

                // Line taxes are rounded to cents with midpoints going away from zero; a 7.00 line
                // at 0.115 gives 0.805, which becomes 0.81.
                if (cartItem.TaxRule == ApplicableTax.Both) {
                    totalTaxAmount2 = Math.Round(price * (decimal)cartItem.MunTaxPct, 2, MidpointRounding.AwayFromZero);
                    totalTaxAmount3 = Math.Round(price * (decimal)cartItem.StateTaxPct, 2, MidpointRounding.AwayFromZero);
                } else if (cartItem.TaxRule == ApplicableTax.Municipal) {
                    totalTaxAmount2 = Math.Round(price * (decimal)cartItem.MunTaxPct, 2, MidpointRounding.AwayFromZero);
                } else if (cartItem.TaxRule == ApplicableTax.State) {
                    totalTaxAmount3 = Math.Round(price * (decimal)cartItem.StateTaxPct, 2, MidpointRounding.AwayFromZero);
                }
            }

            if (Helper.globalCartItemsList.Count == 0) {
                Toast(Resource.String.EmptyCart, ToastType.Error);
                return;
            }

            // A cached true flag skips the server. Only a false flag triggers a server query, and
            // its answer is written back to the profile so later checkouts can skip the call.
            if (!Helper._fenvolixService.CurrentState.Profile.PhoneNumberConfirmed) {
                StartLoading();

                Helper._fenvolixService.CurrentState.Profile.PhoneNumberConfirmed = await DataServices.IsPhoneNumberConfirmed();

                StopLoading();
            }

            // This reads the flag again, so a fresh server answer of true lets checkout continue
            // in the same call.
            if (!Helper._fenvolixService.CurrentState.Profile.PhoneNumberConfirmed) {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);

                var item = new TextView(this);
                item.SetTypeface(item.Typeface, TypefaceStyle.Bold);
                item.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                item.SetPadding(10, 10, 10, 10);
                item.Text = Resources.GetString(Resource.String.PhoneNotActivatedMessage);

                builder.SetCustomTitle(item);
                // Item index 0 is Close and index 1 is Activate. Index 0 has no action, so it only
                // dismisses the list dialog.
                builder.SetItems(new string[] { Resources.GetString(Resource.String.Close), Resources.GetString(Resource.String.Activate) }, async (sender2, e2) => {
                    if (e2.Which == 1) {
                        // This handler checks connectivity with a different helper than the start
                        // of HandleCheckout, and it runs later, when the user taps Activate.
                        if (!Droid.Helpers.General.IsNetworkPresent()) {
                            Toast(Resource.String.ErrorNetworkConnectivity, ToastType.Error);
                            return;
                        }

                        var sendSMSResult = await DataServices.SendActivationSMS();

                        // The code-entry panel opens only after the SMS send reports success; a
                        // failed send shows a generic error and leaves the panel closed.
                        if (sendSMSResult) {
                            ShowPhoneActivationPopup();
                        } else {
                            Toast(Resource.String.ErrorSendingGenericMessage, ToastType.Error);
                        }
                    }
                });

                builder.Create().Show();

                // Checkout stops here either way; it resumes only through the phone panel's submit
                // handler, which calls HandleCheckout again.
                return;
            }

            // By operator precedence this reads (no date and the profile requires one) or (an ID
            // item is in the cart and no date). Either case blocks checkout, which also guarantees
            // BirthDate has a value in the checkId branches below.
            if (!Helper._fenvolixService.CurrentState.Profile.BirthDate.HasValue && Helper._fenvolixService.CurrentState.Profile.IsBirthDateRequired || (checkId && !Helper._fenvolixService.CurrentState.Profile.BirthDate.HasValue)) {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);

                var item = new TextView(this);
                item.SetTypeface(item.Typeface, TypefaceStyle.Bold);
                item.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                item.SetPadding(10, 10, 10, 10);
                item.Text = Resources.GetString(Resource.String.BirthdateRequired);

                builder.SetCustomTitle(item);
                // Index 1 opens EditProfileActivity, and checkout is not resumed from there; the
                // user must tap checkout again.
                builder.SetItems(new string[] { Resources.GetString(Resource.String.Close), Resources.GetString(Resource.String.GoToPersonalInformation) }, (sender2, e2) => {
                    if (e2.Which == 1) {
                        var intent = new Intent(this, typeof(EditProfileActivity));
                        StartActivity(intent);
                    }
                });

                builder.Create().Show();

                return;
            }

            // Age is checked against the full birth date, so month and day are considered. A
            // result under 18 stops checkout, and the toast shows the date and the calendar-year
            // difference.
            if (checkId) {
                // make sure that the user is not under 18
                if (Helper._fenvolixService.CurrentState.Profile.BirthDate.Value.Date.AddYears(18) > DateTime.Today) {
                    Toast(
                        string.Format(Resources.GetString(Resource.String.AgeValidationMessage), Helper._fenvolixService.CurrentState.Profile.BirthDate.Value.ToString("MM/dd/yyyy"), DateTime.Now.Year - Helper._fenvolixService.CurrentState.Profile.BirthDate.Value.Year),
                        ToastType.Error
                        );

                    return;
                }
            }

            // This runs only after the full-date age check above has passed. Toast failures are
            // sent to App Center Crashes so the notice can never stop checkout.
            if (checkId) {
                if (DateTime.Now.Year - Helper._fenvolixService.CurrentState.Profile.BirthDate.Value.Year >= 18) {
                    try {
                        Android.Widget.Toast.MakeText(this, Resources.GetString(Resource.String.VariousItemsAdultAgeMessage), ToastLength.Long).Show();
                    } catch (Exception ex) {
                        Crashes.TrackError(ex);
                    }
                }
            }

            // The delivery minimum applies even when BypassMinimum is set; the pickup, deli pickup
            // and deli delivery minimums below are skipped when it is set.
            if (Helper.finalOrder.Type == OrderType.Delivery && subtotal < Helper.LastSelectedBusiness.MinimumDeliveryOrderAmount) {
                // The toast shows the shortfall as currency: a 15.00 minimum with a 12.50 subtotal
                // shows 2.50.
                Toast(string.Format(Resources.GetString(Resource.String.MinimumDeliveryAmount), (Helper.LastSelectedBusiness.MinimumDeliveryOrderAmount - subtotal).ToString("c")), ToastType.Error);
                return;
            }

            if (!Helper.finalOrder.BypassMinimum && Helper.finalOrder.Type == OrderType.Pickup && subtotal < Helper.LastSelectedBusiness.MinimumPickupOrderAmount) {
                Toast(string.Format(Resources.GetString(Resource.String.MinimumPickupAmount), (Helper.LastSelectedBusiness.MinimumPickupOrderAmount - subtotal).ToString("c")), ToastType.Error);
                return;
            }

            if (!Helper.finalOrder.BypassMinimum && Helper.finalOrder.Type == OrderType.DeliPickup && subtotal < Helper.LastSelectedBusiness.MinimumDeliPickupOrderAmount) {
                Toast(string.Format(Resources.GetString(Resource.String.MinimumDeliPickupAmount), (Helper.LastSelectedBusiness.MinimumDeliPickupOrderAmount - subtotal).ToString("c")), ToastType.Error);
                return;
            }

            if (!Helper.finalOrder.BypassMinimum && Helper.finalOrder.Type == OrderType.DeliDelivery && subtotal < Helper.LastSelectedBusiness.MinimumDeliDeliveryOrderAmount) {
                Toast(string.Format(Resources.GetString(Resource.String.MinimumDeliDeliveryAmount), (Helper.LastSelectedBusiness.MinimumDeliDeliveryOrderAmount - subtotal).ToString("c")), ToastType.Error);
                return;
            }

            // Distinct ItemId values are counted, so two lines of the same item plus one other
            // item count as 2.
            var uniqueItems = Helper.globalCartItemsList.GroupBy(i => i.ItemId).Count();

            // The limit applies only to orders that bypass the minimum, and a negative limit turns
            // the check off. With a limit of 2, three distinct items are rejected and two pass.
            if (Helper.LastSelectedBusiness.Locations[0].AdditionalOrderItemsLimit >= 0 && Helper.finalOrder.BypassMinimum && uniqueItems > Helper.LastSelectedBusiness.Locations[0].AdditionalOrderItemsLimit) {
                Toast(string.Format(Resources.GetString(Resource.String.TooManyOrderItems), Helper.LastSelectedBusiness.Locations[0].AdditionalOrderItemsLimit), ToastType.Error);

                return;
            }

            // The cart is hidden only after every gate has passed, so a rejected checkout leaves
            // it open.
            HideCart();

            // The first location's Id is stored on the shared order before either next screen
            // starts.
            Helper.finalOrder.LocationId = Helper.LastSelectedBusiness.Locations[0].Id;

            // Daily Menu orders bypass the substitutes page
            if (Helper.finalOrder.Type == OrderType.DeliDelivery || Helper.finalOrder.Type == OrderType.DeliPickup) {
                var intent = new Intent(this, typeof(ServiceTimeActivityV2));
                StartActivity(intent);
            } else {
                var intent = new Intent(this, typeof(SubstitutesActivity));
                StartActivity(intent);
            }
        }

        /// <summary>
        /// goToTimeSelection is false when the panel is opened only to confirm the phone, so a
        /// successful code does not restart checkout.
        /// </summary>
        public void ShowPhoneActivationPopup(bool goToTimeSelection = true) {
            HideSoftKeyboard();

            // The submit handler below is attached only once, so it reads this field on each tap
            // instead of capturing the parameter; each call to this method updates the value the
            // existing handler sees.
            _goToTimeSelection = goToTimeSelection;

            // Views are looked up on first use and cached in fields, and the null checks keep
            // handlers from being attached a second time when the panel reopens.
            if (PhoneView == null)
                PhoneView = FindViewById<Android.Widget.RelativeLayout>(Resource.Id.PhoneView);

            if (PhoneEditText == null)
                PhoneEditText = FindViewById<EditText>(Resource.Id.PhoneEditText);

            if (PhoneSubmitButton == null) {
                PhoneSubmitButton = FindViewById<Button>(Resource.Id.PhoneSubmitButton);

                PhoneSubmitButton.Click += async (sender, e) => {
                    // The code is trimmed here and has its hyphens removed before sending, so
                    // "123-456" is sent as "123456".
                    var phoneCode = PhoneEditText.Text.Trim();

                    if (!Helper.HasInternetConnectivity) {
                        Toast(Resource.String.ErrorNetworkConnectivity, ToastType.Error);
                        return;
                    }

                    StartLoading();

                    var verifyRequest = await Helper._fenvolixService.SendAsync(new VerifyPhoneRequest(phoneCode.Replace("-", "")));

                    // Success needs both an HTTP success status and an empty Error in the body.
                    if (verifyRequest.IsSuccessStatusCode && string.IsNullOrEmpty(verifyRequest.DeserializedResponse.Error)) {
                        HidePhoneActivationPopup();
                        // The service state is refreshed before checkout restarts. HandleCheckout
                        // then reruns every gate from the top, including the phone check.
                        await Helper._fenvolixService.RefreshAsync();
                        StopLoading();

                        if (_goToTimeSelection) {
                            await HandleCheckout();
                        }
                    } else {
                        StopLoading();

                        // Only an error containing "Invalid token." shows the wrong-code toast;
                        // other failures only stop the spinner.
                        if (verifyRequest.DeserializedResponse.Error?.Contains("Invalid token.") == true) {
                            Toast(Resource.String.WrongSMSCode, ToastType.Error);
                        }
                    }
                };
            }

            if (ClosePhoneView == null) {
                ClosePhoneView = FindViewById<TextView>(Resource.Id.ClosePhoneView);
                ClosePhoneView.Typeface = FontAwesomeFont;
                ClosePhoneView.Text = FontAwesome.FATimes;

                ClosePhoneView.Click += (sender, e) => {
                    HidePhoneActivationPopup();
                };
            }

            if (ResendPhoneCode == null) {
                ResendPhoneCode = FindViewById<TextView>(Resource.Id.ResendPhoneCode);

                // The result of the resend is ignored; the spinner is shown only while the request
                // is pending.
                ResendPhoneCode.Click += async (sender, e) => {
                    StartLoading();

                    await DataServices.SendActivationSMS();

                    StopLoading();
                };
            }

            // The panel slides up from the bottom of the screen to y 0 while fading in, both over
            // 200 ms. It is made visible right after the animations start.
            ObjectAnimator alphaAnimator = ObjectAnimator.OfFloat(PhoneView, "alpha", 1F);
            ObjectAnimator yAnimator = ObjectAnimator.OfFloat(PhoneView, "y", MainApplication.ScreenHeight, 0F);
            yAnimator.SetDuration(200);
            alphaAnimator.SetDuration(200);

            yAnimator.Start();
            alphaAnimator.Start();

            PhoneView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// This reverses the show animation; the view is set to Gone only when the slide ends, so
        /// it stays on screen while it moves out.
        /// </summary>
        private void HidePhoneActivationPopup() {
            ObjectAnimator alphaAnimator = ObjectAnimator.OfFloat(PhoneView, "alpha", 0F);
            ObjectAnimator yAnimator = ObjectAnimator.OfFloat(PhoneView, "y", 0F, MainApplication.ScreenHeight);
            yAnimator.SetDuration(200);
            alphaAnimator.SetDuration(200);

            yAnimator.AnimationEnd += (sender, e) => { PhoneView.Visibility = ViewStates.Gone; };

            yAnimator.Start();
            alphaAnimator.Start();
        }

        /// <summary>
        /// Same lazy setup and slide-in as the phone panel, for coupon entry.
        /// </summary>
        public void ShowCoupon() {
            HideSoftKeyboard();

            if (CouponView == null)
                CouponView = FindViewById<Android.Widget.RelativeLayout>(Resource.Id.CouponView);

            if (CouponEditText == null) {
                CouponEditText = FindViewById<EditText>(Resource.Id.CouponEditText);

                // Spaces are removed as they are typed. Setting Text raises TextChanged again, but
                // that pass finds no space, so the handler does not loop.
                CouponEditText.TextChanged += (object sender, Android.Text.TextChangedEventArgs e) => {
                    if (CouponEditText.Text.Contains(" "))
                        CouponEditText.Text = CouponEditText.Text.Replace(" ", "");
                };
            }

            if (CouponSubmitButton == null) {
                CouponSubmitButton = FindViewById<Button>(Resource.Id.CouponSubmitButton);

                CouponSubmitButton.Click += async (sender, e) => {
                    var couponCode = CouponEditText.Text.Trim();

                    if (!Helper.HasInternetConnectivity) {
                        Toast(Resource.String.ErrorNetworkConnectivity, ToastType.Error);
                        return;
                    }

                    StartLoading();

                    // The attempt is recorded before the server answers, so rejected codes are
                    // logged too.
                    DataServices.RegisterInteraction(InteractionType.AppliedCoupon, new Dictionary<string, string>() { { "Promo Code", couponCode } });

                    var layoutInflater = LayoutInflater.From(this);
                    var view = layoutInflater.Inflate(Resource.Layout.fakes_coupon, null);
                    var blankSpaceView = layoutInflater.Inflate(Resource.Layout.view_bottom_spacing_measurement, null);

                    var response = await Helper._fenvolixService.SendAsync<GetCouponRequest, Coupon>(new GetCouponRequest(couponCode));

                    StopLoading();

                    // The checks below run only on a success status; any other status only stops
                    // the spinner.
                    if (response.IsSuccessStatusCode) {
                        decimal total = 0;

                        // This total is Amount × Price per item, without add-ons, and is compared
                        // with the coupon's minimum below.
                        foreach (var item in Helper.globalCartItemsList) {
                            total += item.Amount * item.Price;
                        }

                        // With no coupon data, the server's Error is shown first, then Message; if
                        // both are empty, nothing is shown.
                        if (response.DeserializedResponse.Data == null) {
                            if (!string.IsNullOrEmpty(response.DeserializedResponse.Error))
                                Toast(response.DeserializedResponse.Error, ToastType.Error);
                            else if (!string.IsNullOrEmpty(response.DeserializedResponse.Message))
                                Toast(response.DeserializedResponse.Message, ToastType.Error);
                        } else if (response.DeserializedResponse.Data.IsExpired) {
                            Toast(Resources.GetString(Resource.String.CouponExpired), ToastType.Error);
                        } else if (response.DeserializedResponse.Data.IsRedeemed) {
                            Toast(Resources.GetString(Resource.String.CouponUsed), ToastType.Error);
                        } else if (!response.DeserializedResponse.Data.IsValid) {
                            Toast(Resources.GetString(Resource.String.CouponNotValid), ToastType.Error);
                        } else if (!string.IsNullOrEmpty(response.DeserializedResponse.Data.BusinessId) && response.DeserializedResponse.Data.BusinessId != Helper.LastSelectedBusiness.Id) {
                            var business = Helper.globalBusinessList.Where((b) => b.Id == response.DeserializedResponse.Data.BusinessId).FirstOrDefault();

                            if (business != null) {
                                Toast(string.Format(Resources.GetString(Resource.String.CouponOnlyApplicableTo), business.Name), ToastType.Error);
                            } else {
                                Toast(Resources.GetString(Resource.String.CouponDifferentBusiness), ToastType.Error);
                            }
                        } else if (response.DeserializedResponse.Data.MinimumAmount > total) {
                            Toast(string.Format(Resources.GetString(Resource.String.CouponMinimumOrderAmount), response.DeserializedResponse.Data.MinimumAmount.ToString("C")), ToastType.Error);
                        } else {
                            // Any AppliesTo value other than Pickup is shown as "DELIVERY" in the
                            // mismatch message.
                            string service = response.DeserializedResponse.Data.AppliesTo == CouponApplicableService.Pickup ? "PICKUP" : "DELIVERY";
                            
                            // Only the Delivery/Pickup pairs conflict here; deli order types and
                            // other AppliesTo values pass this step.
                            if (response.DeserializedResponse.Data.AppliesTo == CouponApplicableService.Delivery && Helper.finalOrder.Type == OrderType.Pickup) {
                                Toast(string.Format(Resources.GetString(Resource.String.CouponApplicableServiceDiffers), service), ToastType.Error);
                            } else if (response.DeserializedResponse.Data.AppliesTo == CouponApplicableService.Pickup && Helper.finalOrder.Type == OrderType.Delivery) {
                                Toast(string.Format(Resources.GetString(Resource.String.CouponApplicableServiceDiffers), service), ToastType.Error);
                            } else {
                                Toast(Resource.String.CouponSuccessfullyApplied, ToastType.Success);

                                // The coupon is stored on the shared Helper state only after every
                                // check has passed, and the panel closes only then.
                                Helper.Coupon = response.DeserializedResponse.Data;

                                HideCoupon();
                            }
                        }
                    }
                };
            }

            if (CloseCouponView == null) {
                CloseCouponView = FindViewById<TextView>(Resource.Id.CloseCouponView);
                CloseCouponView.Typeface = FontAwesomeFont;
                CloseCouponView.Text = FontAwesome.FATimes;

                CloseCouponView.Click += (sender, e) => {
                    HideCoupon();
                };
            }

            ObjectAnimator alphaAnimator = ObjectAnimator.OfFloat(CouponView, "alpha", 1F);
            ObjectAnimator yAnimator = ObjectAnimator.OfFloat(CouponView, "y", MainApplication.ScreenHeight, 0F);
            yAnimator.SetDuration(200);
            alphaAnimator.SetDuration(200);

            yAnimator.Start();
            alphaAnimator.Start();

            CouponView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Mirror of HidePhoneActivationPopup for the coupon panel: slide down and fade out, then
        /// Gone at the end of the slide.
        /// </summary>
        private void HideCoupon() {
            ObjectAnimator alphaAnimator = ObjectAnimator.OfFloat(CouponView, "alpha", 0F);
            ObjectAnimator yAnimator = ObjectAnimator.OfFloat(CouponView, "y", 0F, MainApplication.ScreenHeight);
            yAnimator.SetDuration(200);
            alphaAnimator.SetDuration(200);

            yAnimator.AnimationEnd += (sender, e) => { CouponView.Visibility = ViewStates.Gone; };

            yAnimator.Start();
            alphaAnimator.Start();
        }

        /// <summary>
        /// Builds one button per reward amount on each call and slides the panel in; an empty
        /// collection shows the panel with no options.
        /// </summary>
        public void ShowLoyalty(ObservableCollection<decimal> rewards) {
            HideSoftKeyboard();

            if (LoyaltyView == null)
                LoyaltyView = FindViewById<Android.Widget.RelativeLayout>(Resource.Id.LoyaltyView);

            if (RewardsOptionsLayout == null) {
                RewardsOptionsLayout = FindViewById<LinearLayout>(Resource.Id.RewardsOptionsLayout);
            }

            if (CloseLoyaltyView == null) {
                CloseLoyaltyView = FindViewById<TextView>(Resource.Id.CloseLoyaltyView);
                CloseLoyaltyView.Typeface = FontAwesomeFont;
                CloseLoyaltyView.Text = FontAwesome.FATimes;

                CloseLoyaltyView.Click += (sender, e) => {
                    HideLoyalty();
                };
            }

            // Old buttons are removed first, so reopening the panel does not stack a second set of
            // options.
            RewardsOptionsLayout.RemoveAllViews();

            foreach (var reward in rewards) {
                Button button = new Button(this);
                button.Background = Resources.GetDrawable(Resource.Drawable.rounded_brown_button);
                button.TextSize = 13f;
                // The label uses currency format, so a reward of 5 shows as 5.00 with the current
                // culture's currency symbol.
                button.Text = reward.ToString("C");
                button.SetTextColor(Color.White);

                var layoutParams = new Android.Widget.RelativeLayout.LayoutParams(Android.Widget.RelativeLayout.LayoutParams.MatchParent, Android.Widget.RelativeLayout.LayoutParams.WrapContent);
                // Each button gets a 15-pixel bottom margin so the options stack with a gap.
                layoutParams.SetMargins(0, 0, 0, 15);

                button.LayoutParameters = layoutParams;

                // The foreach variable is a fresh copy on each pass, so each button keeps its own
                // amount. A tap closes the panel, sets that amount on the order and records the
                // interaction.
                button.Click += (sender, e) => {
                    HideLoyalty();

                    Helper.finalOrder.RewardsAmount = reward;

                    DataServices.RegisterInteraction(InteractionType.AppliedRewards);
                };

                RewardsOptionsLayout.AddView(button);
            }

            ObjectAnimator alphaAnimator = ObjectAnimator.OfFloat(LoyaltyView, "alpha", 1F);
            ObjectAnimator yAnimator = ObjectAnimator.OfFloat(LoyaltyView, "y", MainApplication.ScreenHeight, 0F);
            yAnimator.SetDuration(200);
            alphaAnimator.SetDuration(200);

            yAnimator.Start();
            alphaAnimator.Start();

            LoyaltyView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Mirror of the other hide methods: the loyalty panel slides down, fades out and becomes
        /// Gone when the slide ends.
        /// </summary>
        private void HideLoyalty() {
            ObjectAnimator alphaAnimator = ObjectAnimator.OfFloat(LoyaltyView, "alpha", 0F);
            ObjectAnimator yAnimator = ObjectAnimator.OfFloat(LoyaltyView, "y", 0F, MainApplication.ScreenHeight);
            yAnimator.SetDuration(200);
            alphaAnimator.SetDuration(200);

            yAnimator.AnimationEnd += (sender, e) => { LoyaltyView.Visibility = ViewStates.Gone; };

            yAnimator.Start();
            alphaAnimator.Start();
        }
    }
}
