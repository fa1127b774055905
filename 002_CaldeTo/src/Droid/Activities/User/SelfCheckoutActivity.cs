/*
 * Shows an existing order's code, store, date and totals, and lets the user pick how to pay for
 * it. OnCreate reads the order id and service from the intent and wires the card list and the EBT
 * balance popup. OnResume fetches the order, its check, the store, user cards and store payment
 * options once, then rebuilds the list on every resume: ATH Movil, PayPal and EBT entries with
 * sentinel ids "-1", "-3" and "-2", then store payment options, then saved cards that passed
 * security. SelectedPayment takes the chosen entry and sets the order's payment type. For EBT it
 * may ask about the balance first, then runs ContinueOrder on the UI thread. ContinueOrder
 * branches on the same ids: it hands ATH Movil data to that library, opens PayPal in a custom tab,
 * or posts an approval object to CompleteOrderPayment and closes the screen on success. _order and
 * _selectedCard, set by these steps, and the static Helper fields carry state between them.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Browser.CustomTabs;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Newtonsoft.Json;

namespace CaldeTo.Droid.Activities.User
{
    [Activity(Label = "Syvator ToGo")]
    public class SelfCheckoutActivity : SyvatorActivity
    {
        RecyclerView _cardContainers;
        VerifiedCardsAdapter VerifiedCardAdapter;

        /// <summary>
        /// Set from the "orderId" extra and used for every fetch in OnResume.
        /// </summary>
        string _orderId;
        string _service;
        /// <summary>
        /// True only when no "service" extra was passed, in which case _service falls back to
        /// "self-checkout".
        /// </summary>
        bool _isSelfCheckoutOrder = false;
        /// <summary>
        /// Stays true until the first fetch in OnResume completes, so later resumes reuse the
        /// loaded order, store and options.
        /// </summary>
        bool _initialLoad = true;

        Order _order;
        PlainBusiness _store;
        UserCard _selectedCard;
        OrderCheck _orderCheck;
        /// <summary>
        /// Replaced by the fetched options on the first load. Read each time the list is rebuilt.
        /// </summary>
        ObservableCollection<PaymentOption> storePaymentOptions = new ObservableCollection<PaymentOption>();

        /// <summary>
        /// Continuation run by the EBT popup's submit button after both fields pass validation.
        /// </summary>
        Action _ebtAction;

        RelativeLayout EbtBalancePopup;
        LinearLayout EbtBox;
        Button EbtBalanceButton;
        EditText EbtCardNum;
        EditText EbtSsn;
        TextView EbtClose;

        /// <summary>
        /// The base class reads these flags to set up the bars, so they are set here before
        /// OnCreate.
        /// </summary>
        public SelfCheckoutActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;

            BarTitleResource = Resource.String.self_checkout;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _orderId = Intent.GetStringExtra("orderId");
            _service = Intent.GetStringExtra("service");
            // A missing or empty service extra means a plain self-checkout. For example, an intent
            // with only orderId loads payment options for "self-checkout" and sets
            // _isSelfCheckoutOrder.
            if (string.IsNullOrEmpty(_service))
            {
                _service = "self-checkout";
                _isSelfCheckoutOrder = true;
            }

            var securityOptions = LayoutInflater.Inflate(Resource.Layout.self_checkout_activity, null, false);
            ContentView.AddView(securityOptions);

            Button payAtCounterButton = FindViewById<Button>(Resource.Id.continueButton);
            payAtCounterButton.Clickable = true;
            // Opens the add-payment screen. On return, OnResume rebuilds the list from
            // Helper.globalPaymentMethodList, so a newly verified card there appears without
            // reloading the order.
            payAtCounterButton.Click += (sender, e) =>
            {
                Intent paymentIntent = new Intent(this, typeof(AddPaymentMethodActivity));
                StartActivity(paymentIntent);
            };

            _cardContainers = FindViewById<RecyclerView>(Resource.Id.cardContainers);
            VerifiedCardAdapter = new VerifiedCardsAdapter(new ObservableCollection<UserCard>(), this);
            _cardContainers.SetAdapter(VerifiedCardAdapter);
            LinearLayoutManager layoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            _cardContainers.SetLayoutManager(layoutManager);

            HandleCartBadge();

            EbtBalancePopup = FindViewById<RelativeLayout>(Resource.Id.popupLayout);
            // Tapping the dimmed overlay outside the box closes the popup.
            EbtBalancePopup.Click += (sender, e) =>
            {
                HideEbtBalancePopup();
            };
            EbtBox = FindViewById<LinearLayout>(Resource.Id.box);
            // The empty handler makes the box take its own taps, so taps inside it don't reach the
            // overlay and close the popup.
            EbtBox.Click += (sender, e) =>
            {
                //Do Nothing
            };
            EbtCardNum = FindViewById<EditText>(Resource.Id.cardNum);
            EbtSsn = FindViewById<EditText>(Resource.Id.ssn);
            EbtClose = FindViewById<TextView>(Resource.Id.close);
            EbtClose.Click += (sender, e) =>
            {
                HideEbtBalancePopup();
            };
            EbtBalanceButton = FindViewById<Button>(Resource.Id.goButton);
            EbtBalanceButton.Click += (sender, e) =>
            {
                // Both fields are trimmed and required. The first empty one shows its own error
                // and stops, and nothing is stored.
                if (string.IsNullOrEmpty(EbtCardNum.Text.Trim()))
                {
                    Toast(Resource.String.enterEbtCardNum, ToastType.Error);
                    return;
                }
                if (string.IsNullOrEmpty(EbtSsn.Text.Trim()))
                {
                    Toast(Resource.String.enterEbtSSN, ToastType.Error);
                    return;
                }
                HideEbtBalancePopup();
                // The values go onto Helper.finalOrder, not _order, before the continuation runs.
                Helper.finalOrder.EBTCardNumber = EbtCardNum.Text.Trim();
                Helper.finalOrder.SSN = EbtSsn.Text.Trim();
                _ebtAction?.Invoke();
            };
        }

        /// <summary>
        /// Prefills the card number from the profile and always clears the SSN. It then slides the
        /// popup from the screen height up to y = 0 over 200 ms.
        /// </summary>
        public void ShowEbtBalancePopup(Action action)
        {
            _ebtAction = action;
            EbtCardNum.Text = Helper._fenvolixService.CurrentState.Profile.EBTCardNumber;
            EbtSsn.Text = "";

            DisplayMetrics dm = Resources.DisplayMetrics;
            ObjectAnimator animation = ObjectAnimator.OfFloat(EbtBalancePopup, "y", MainApplication.ScreenHeight, 0);
            animation.SetDuration(200);
            animation.Start();

            EbtBalancePopup.Visibility = ViewStates.Visible;
        }

        public void HideEbtBalancePopup()
        {
            DisplayMetrics dm = Resources.DisplayMetrics;
            // The popup slides back down, and it is set to Gone only when the animation ends so it
            // stays visible while it moves.
            ObjectAnimator animation = ObjectAnimator.OfFloat(EbtBalancePopup, "y", 0, MainApplication.ScreenHeight);
            animation.SetDuration(200);
            animation.AnimationEnd += (sender, e) =>
            {
                EbtBalancePopup.Visibility = ViewStates.Gone;
            };
            animation.Start();
        }

        protected override async void OnResume()
        {
            base.OnResume();

            // Without connectivity it toasts and returns before any fetch. _initialLoad stays
            // true, so the next resume tries again.
            if (_initialLoad)
            {
                if (!Helper.HasInternetConnectivity)
                {
                    Toast(Resources.GetString(Resource.String.noNetworkConnectionError), ToastType.Error);
                    return;
                }

                StartLoading();

                // The order and its check are awaited one after the other. The check supplies
                // AllowEbt for the EBT entry below.
                _order = await DataServices.GetOrder(_orderId);
                _orderCheck = await DataServices.GetOrderCheck(_orderId);

                if (_orderId == "abc")
				{
                    _order = new Order
                    {
                        DesiredDateTime = DateTime.Now,
                        ConfirmationCode = "ABCDEFGH",
                        ProductsTotal = 10.00M,
                        TaxTotal = 5.00M,
                        MunicipalTax = 0.25M,
                        StateTax = 0.25M,
                        OrderTotal = 15.00M,
                        BusinessId = "Zn"
                    };

                    _orderCheck = new OrderCheck
                    {
                        AllowEbt = true,
                        CheckId = false
                    };
				}

                // The store comes from the order's BusinessId. Payment options and payment flags
                // are taken from its first location only.
                _store = await DataServices.GetStore(_order.BusinessId);
                await DataServices.LoadUserCards();
                storePaymentOptions = await DataServices.LoadStorePaymentOptions(_store.Locations[0].Id, _service);

                StopLoading();
                _initialLoad = false;
            }

            // The list is cleared and rebuilt on every resume, so entries are not added twice
            // after returning from another screen.
            VerifiedCardAdapter.Cards.Clear();

            TextView _confirmationCode = FindViewById<TextView>(Resource.Id.ConfirmationCode);
            TextView _storeName = FindViewById<TextView>(Resource.Id.cartName);
            TextView _orderDate = FindViewById<TextView>(Resource.Id.orderDate);
            TextView _orderTotal = FindViewById<TextView>(Resource.Id.orderTotal);
            TextView _orderSubtotal = FindViewById<TextView>(Resource.Id.orderSubtotal);
            TextView _orderTax = FindViewById<TextView>(Resource.Id.orderTax);

            _confirmationCode.Text = _order.ConfirmationCode;
            _storeName.Text = _store.Name;
            // These amounts use the device's current culture for currency, unlike the hour rows,
            // which use the profile's preferred language.
            _orderDate.Text = _order.DesiredDateTime.ToShortDateString() + " " + _order.DesiredDateTime.ToShortTimeString();
            _orderTotal.Text = Resources.GetString(Resource.String.total) + ": " + _order.OrderTotal.ToString("C");
            _orderSubtotal.Text = Resources.GetString(Resource.String.subTotal) + ": " + _order.SubTotal.ToString("C");
            _orderTax.Text = Resources.GetString(Resource.String.tax) + ": " + _order.TaxTotal.ToString("C");

            General.IdOffset = 0;

            // Sentinel entries reuse UserCard with fixed ids that SelectedPayment and
            // ContinueOrder branch on: "-1" for ATH Movil, "-3" for PayPal and "-2" for EBT.
            // PassedSecurity is set so they sit with the verified cards.
            if (_store.Locations[0].HasAthMovilPayment)
            {
                var  _athMovil = new UserCard
                {
                    Brand = "ATHMovil",
                    Nickname = "ATH Movil",
                    Id = "-1",
                    PassedSecurity = true
                };
                VerifiedCardAdapter.Cards.Add(_athMovil);
            }

            // PayPal needs both the profile permission and support at the store's first location.
            if (Helper._fenvolixService.CurrentState.Profile.CanMakePaypalOrders && _store.Locations[0].HasPaypalPayment)
            {
                var _paypalMovil = new UserCard
                {
                    Brand = "PayPal",
                    Nickname = "PayPal",
                    Id = "-3",
                    PassedSecurity = true
                };
                VerifiedCardAdapter.Cards.Add(_paypalMovil);
            }

            // EBT needs all five conditions. The order type check reads Helper.finalOrder, while
            // the option filter below reads _order.
            if (_orderCheck.AllowEbt && Helper._fenvolixService.CurrentState.Profile.CanMakeEBTOrders 
                && _store.Locations[0].AcceptsEBT && Helper.finalOrder.Type != OrderType.Delivery && Helper.finalOrder.Type != OrderType.Recovery)
            {
                var _ebt = new UserCard
                {
                    Brand = "EBT",
                    Nickname = "EBT",
                    Id = "-2",
                    PassedSecurity = true
                };
                VerifiedCardAdapter.Cards.Add(_ebt);
            }

            // Options without an image are skipped. Each Allowed flag only matters for its own
            // order types. For example, an option with all three flags false still appears for an
            // order type other than Recovery, Delivery, SelfCheckout, EatIn and Pickup. With
            // AllowedInDeliService false it is hidden for a Delivery order.
            foreach( PaymentOption option in storePaymentOptions)
            {
                if (!string.IsNullOrEmpty(option.ImageUrl))
                {
                    if (option.AllowedInDeliService || (_order.Type != OrderType.Recovery && _order.Type != OrderType.Delivery))
                    {
                        if (option.AllowedInSelfCheckoutService || (_order.Type != OrderType.SelfCheckout))
                        {
                            if (option.AllowedInRegularService || ((_order.Type != OrderType.EatIn) && (_order.Type != OrderType.Pickup)))
                            {
                                // Setting PaymentOptionId here is what sends this entry to the
                                // payment-option branch in SelectedPayment and ContinueOrder.
                                UserCard paymentOption = new UserCard
                                {
                                    Brand = option.Name,
                                    Nickname = option.Name,
                                    Name = option.Name,
                                    Id = option.Id,
                                    PassedSecurity = true,
                                    ChargeType = option.ChargeType,
                                    ImageUrl = option.ImageUrl,
                                    PaymentOptionId = option.Id,
                                    Type = option.PaymentType,
                                    PaymentSelector = option.Selector,
                                    Provider = option.Provider,
                                    TaxExcluded = option.TaxExcluded,
                                    AllowNonFoodProducts = option.AllowNonFoodProducts
                                };
                                VerifiedCardAdapter.Cards.Add(paymentOption);
                            }
                        }
                    }
                }
            }

            // Saved cards are added last, so the list order is ATH Movil, PayPal, EBT, store
            // options, then cards. Only cards that passed security are shown.
            foreach (UserCard card in Helper.globalPaymentMethodList)
            {
                if (card.PassedSecurity)
                {
                    VerifiedCardAdapter.Cards.Add(card);
                }
            }

            VerifiedCardAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// The sentinel ids are checked before PaymentOptionId, and anything else is treated as a
        /// saved credit or debit card. Each branch sets _order.PaymentType before ContinueOrder
        /// reads it.
        /// </summary>
        public void SelectedPayment(UserCard card)
        {
            _selectedCard = card;

			// ATH Movil goes straight to ContinueOrder, which hands off to the ATH Movil checkout.
			if (card.Id == "-1")
			{
                _order.PaymentType = PaymentType.ATHMovil;
				RunOnUiThread(async () =>
                {
                    await ContinueOrder();
                });

                return;
			}
            else if (card.Id == "-2")
            {
                // For a plain self-checkout, a notice says EBT covers food products only.
                // Selection still continues.
                if (_isSelfCheckoutOrder)
                {
                    Toast(Resource.String.ebt_only_applies_to_food_products, ToastType.Info);
                }

                _order.PaymentType = PaymentType.Ebt;

                // The balance question appears only when the profile asks for balance checks and
                // the user has not turned it off. Otherwise payment continues at once.
                if (Helper._fenvolixService.CurrentState.Profile.CheckEBTBalance && General.AskEbtBalance)
                {
                    AlertDialog.Builder ebtBalanceDialog = new AlertDialog.Builder(this);
                    TextView ebtBalanceTitle = new TextView(this);
                    ebtBalanceTitle.SetTypeface(ebtBalanceTitle.Typeface, TypefaceStyle.Bold);
                    ebtBalanceTitle.SetTextSize(ComplexUnitType.Sip, (float)18);
                    ebtBalanceTitle.SetPadding(10, 10, 10, 10);
                    ebtBalanceTitle.Text = Resources.GetString(Resource.String.check_ebt_balance);
                    ebtBalanceDialog.SetCustomTitle(ebtBalanceTitle);
                    ebtBalanceDialog.SetItems(new String[] { Resources.GetString(Resource.String.yes), Resources.GetString(Resource.String.no) },
                        async (ebtBalanceSender, ebtBalanceE) =>
                    {
                        // Index 0 ("yes") opens the balance form. Payment then continues only
                        // from that form's submit.
                        if (ebtBalanceE.Which == 0)
                        {
                            // The popup's submit runs this wrapper, so ContinueOrder happens only
                            // after a card number and SSN are entered.
                            Action runMakeAPayment = () =>
                            {
                                RunOnUiThread(async () =>
                                {
                                    await ContinueOrder();
                                });
                            };

                            ShowEbtBalancePopup(runMakeAPayment);
                        }
                        else
                        {
                            // "No" opens a second question that can turn off the balance question
                            // for later selections.
                            AlertDialog.Builder dontAskDialog = new AlertDialog.Builder(this);
                            TextView dontAskTitle = new TextView(this);
                            dontAskTitle.SetTypeface(dontAskTitle.Typeface, TypefaceStyle.Bold);
                            dontAskTitle.SetTextSize(ComplexUnitType.Sip, (float)18);
                            dontAskTitle.SetPadding(10, 10, 10, 10);
                            dontAskTitle.Text = Resources.GetString(Resource.String.dont_ask_ebt_balance_again);
                            dontAskDialog.SetCustomTitle(dontAskTitle);
                            dontAskDialog.SetItems(new String[] { Resources.GetString(Resource.String.yes), Resources.GetString(Resource.String.no) },
                                async (dontAskAgainSender, dontAskAgainE) =>
                                {
                                    // Index 0 ("yes") sets the shared flag off, so the balance question is
                                    // skipped on later selections. Payment continues with either
                                    // answer.
                                    if (dontAskAgainE.Which == 0)
                                        General.AskEbtBalance = false;

                                    RunOnUiThread(async () =>
                                    {
                                        await ContinueOrder();
                                    });
                                });
                            dontAskDialog.Create().Show();
                        }
                    });
                    ebtBalanceDialog.Create().Show();
                    return;
                }

                // Reached when no balance question is needed.
                RunOnUiThread(async () =>
                {
                    await ContinueOrder();
                });

                return;
            }
            else if (card.Id == "-3")
            {
                // PayPal continues to ContinueOrder, which opens the external page.
                _order.PaymentType = PaymentType.Paypal;
                RunOnUiThread(async () =>
                {
                    await ContinueOrder();
                });

                return;
            }
            else if (!string.IsNullOrEmpty(card.PaymentOptionId))
            {
                // Store payment options take their payment type from the option itself.
                _order.PaymentOptionId = card.PaymentOptionId;
                _order.PaymentType = card.Type;
                _order.CardId = "";

                RunOnUiThread(async () =>
                {
                    await ContinueOrder();
                });

                return;
            }
			else
			{
                // Any other entry is a saved card. ContinueOrder then copies its Id into
                // _order.CardId.
                _order.PaymentType = PaymentType.CreditOrDebitCard;
                RunOnUiThread(async () =>
                {
                    await ContinueOrder();
                });

                return;
			}
        }

        /// <summary>
        /// Fills the ATH Movil purchase data from the loaded order and store. For example, an order
        /// with Id o1 and code X7 gives CartReferenceId "o1,X7". Amounts are written with
        /// decimal.ToString, so they follow the current culture. Helper.CheckoutOrder is set before
        /// the data is handed to OpenATHM, and SaveData is called before ValidateData.
        /// </summary>
        void AthMovilCheckout()
        {
            var newOrder = new NewOrder
            {
                SubTotal = _order.ProductsTotal,
                TaxTotal = _order.TaxTotal,
                OrderTotal = _order.OrderTotal
            };

            var purchaseData = new AthMovil.Checkout.Objects.PurchaseData();
            purchaseData.Context = this;
            purchaseData.BusinessToken = _store.Locations[0].AthMovilToken;
            purchaseData.CartReferenceId = _order.Id + "," + _order.ConfirmationCode;
            purchaseData.Total = _order.OrderTotal.ToString();
            purchaseData.Subtotal = _order.SubTotal.ToString();
            purchaseData.Tax = _order.TaxTotal.ToString();
            purchaseData.Timer = AthMovil.Checkout.Utils.ConstantUtil.MAX_TIMEOUT_MILLISECONDS;
            purchaseData.Metadata1 = ((CaldeTo.Core.Client.Models.User)Helper._fenvolixService.CurrentState.Profile).Id;
            purchaseData.Metadata2 = _order.ConfirmationCode;
            Helper.CheckoutOrder = true;

            AthMovil.Checkout.OpenATHM.SaveData(purchaseData);
            AthMovil.Checkout.OpenATHM.ValidateData();
        }

        /// <summary>
        /// Needs _selectedCard set by SelectedPayment, because the card id is read at once.
        /// Helper.LastSelectedCard holds the same card for the branches below. The EBT and default
        /// branches clear it after the request, while the ATH Movil and PayPal branches leave it
        /// set.
        /// </summary>
        async Task ContinueOrder()
		{
            _order.CardId = _selectedCard.Id;
            Helper.LastSelectedCard = _selectedCard;

            if (Helper.LastSelectedCard.Id == "-1")
            {
                AthMovilCheckout();
            }
            else if (Helper.LastSelectedCard.Id == "-2")
			{
				// On this path _order.PaymentType was set to Ebt in SelectedPayment, so Reason is
				// EBTApproved.
				StartLoading();
				ApprovalObject apprObj = new ApprovalObject
				{
					Status = OrderStatus.PreauthorizedEbtPayment,
					OrderId = _order.Id,
					ReasonComment = string.Empty,
					CardId = Helper.LastSelectedCard.Id,
                    PaymentType = PaymentType.Ebt,
					ConfirmationCode = _order.ConfirmationCode,
                    Reason = _order.PaymentType == PaymentType.Ebt ? Reason.EBTApproved : Reason.NonEBTPaid
				};
				string s = JsonConvert.SerializeObject(apprObj);
				bool isSuccessfull = await DataServices.CompleteOrderPayment(apprObj.OrderId, apprObj);

				// On success a redraw flag is set and the screen closes. On failure the user stays
				// here and can pick another payment.
				if (isSuccessfull)
				{
					Helper.RedrawOrder = true;
					Finish();
					Toast(Resource.String.SuccesPayment, ToastType.Success);
				}
				else
				{
					Toast(Resource.String.FailedToCheckout, ToastType.Error);
				}

                Helper.LastSelectedCard = null;
                StopLoading();
            }
            else if (Helper.LastSelectedCard.Id == "-3")
            {
                // FormattableString.Invariant writes the totals with a '.' decimal point whatever
                // the device locale. The payment finishes in the browser tab, so there is no
                // loading state or completion call here.
                string url = FormattableString.Invariant($"https://www.storeapp.example/Order/PaypalExternal?userId={((CaldeTo.Core.Client.Models.User)Helper._fenvolixService.CurrentState.Profile).Id}&id={_order.Id}&orderTotal={_order.OrderTotal}&productsTotal={_order.SubTotal}&taxTotal={_order.TaxTotal}&useSandbox={Helper._fenvolixService.CurrentState.UsePaypalSandbox}");
                var intent = new CustomTabsIntent.Builder();
                var customTabsIntent = intent.Build();

                customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
            }
            else
            {
				// The default status and type fit a saved card. A store payment option overrides
				// them below.
				StartLoading();
				ApprovalObject apprObj = new ApprovalObject
				{
					Status = OrderStatus.PreauthorizedExternalPayment,
					OrderId = _order.Id,
					Reason = Reason.NonEBTPaid,
					ReasonComment = string.Empty,
					CardId = Helper.LastSelectedCard.Id,
                    PaymentType = PaymentType.CreditOrDebitCard,
					ConfirmationCode = _order.ConfirmationCode
				};
                // Only store payment options reach this block. Gift card and store credit
                // selectors get their own preauthorized status, and every other selector uses the
                // external one. Provider, selector, type and option id are copied from the entry.
                // Reason is EBTApproved only if the option's type set in SelectedPayment was Ebt.
                if (!string.IsNullOrEmpty(Helper.LastSelectedCard.PaymentOptionId))
                {
                    switch(Helper.LastSelectedCard.PaymentSelector)
                    {
                        case PaymentSelector.Stripe:
                        case PaymentSelector.Ecapd:
                        case PaymentSelector.Mitec:
                        case PaymentSelector.Bancointernacional:
                        case PaymentSelector.BancoDePuertoRico:
                        case PaymentSelector.Orientalbank:
                            apprObj.Status = OrderStatus.PreauthorizedExternalPayment;
                            break;
                        case PaymentSelector.GiftCard:
                            apprObj.Status = OrderStatus.PreauthorizedGiftCardPayment;
                            break;
                        case PaymentSelector.StoreCredit:
                            apprObj.Status = OrderStatus.PreauthorizedStoreCreditPayment;
                            break;
                        case PaymentSelector.CustomGateway:
                        default:
                            apprObj.Status = OrderStatus.PreauthorizedExternalPayment;
                            break;
                    }
                    apprObj.PaymentProvider = Helper.LastSelectedCard.Provider;
                    apprObj.PaymentSelector = Helper.LastSelectedCard.PaymentSelector;
                    apprObj.PaymentType = Helper.LastSelectedCard.Type;
                    apprObj.PaymentOptionId = Helper.LastSelectedCard.PaymentOptionId;
                    apprObj.Reason = _order.PaymentType == PaymentType.Ebt ? Reason.EBTApproved : Reason.NonEBTPaid;
                }
                string s = JsonConvert.SerializeObject(apprObj);
				bool isSuccessfull = await DataServices.CompleteOrderPayment(apprObj.OrderId, apprObj);

				// Same result handling as the EBT branch: the flag is set, the screen closes and a
				// toast is shown on success, or an error toast on failure.
				if (isSuccessfull)
				{
					Helper.RedrawOrder = true;
					Finish();
					Toast(Resource.String.SuccesPayment, ToastType.Success);
				}
				else
				{
					Toast(Resource.String.FailedToCheckout, ToastType.Error);
				}

                Helper.LastSelectedCard = null;
                StopLoading();
            }
        }
    }
}
