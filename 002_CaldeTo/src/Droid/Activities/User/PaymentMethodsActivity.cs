/*
 * Lists the user's payment methods and lets one be chosen or added. The adapter starts empty; each
 * OnResume reloads the saved cards into it and, when the screen serves an order, appends EBT and
 * cash-on-delivery entries depending on the store location and the order type. Choosing EBT makes
 * the adapter call ShowEbtBalancePopup with a callback. The popup's Go button checks both fields,
 * writes them onto Helper.finalOrder and then runs that callback.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// The user's payment methods (VerifiedCardsAdapter) and the way to add a card. Extras:
    /// "PartOfOrder" (choosing a method pays the order being placed), "StoreLocationId" (the
    /// store location of that order, which decides whether EBT and cash on delivery are offered)
    /// and "ReturnToParent" (choosing a method closes the screen instead of going on to checkout).
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PaymentMethodsActivity : SyvatorActivity
    {
        VerifiedCardsAdapter _adapter;
        bool _partOfOrder;
        string _storeLocationId;
        /// <summary>
        /// The callback from the latest ShowEbtBalancePopup call; Go runs it only after both EBT
        /// fields pass the check.
        /// </summary>
        Action _ebtAction;
        RelativeLayout _ebtBalancePopup;
        EditText _ebtCardNum, _ebtSsn;

        public PaymentMethodsActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            ShouldHideCart = true;
            BarTitleResource = Resource.String.title_payment_methods;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_payment_methods, null, false);
            ContentView.AddView(view);

            _partOfOrder = Intent.GetBooleanExtra("PartOfOrder", false);
            _storeLocationId = Intent.GetStringExtra("StoreLocationId");

            var cards = FindViewById<RecyclerView>(Resource.Id.cardContainers);
            // Items are filled in by OnResume, not here, so the list is rebuilt after returning
            // from AddPaymentMethodActivity.
            _adapter = new VerifiedCardsAdapter(new ObservableCollection<UserCard>(), this, _partOfOrder, Intent.GetBooleanExtra("ReturnToParent", false));
            cards.SetAdapter(_adapter);
            cards.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));

            var addCardButton = FindViewById<Button>(Resource.Id.addCardButton);
            addCardButton.Text = Resources.GetString(Resource.String.AddCard);
            addCardButton.Click += (sender, e) =>
            {
                StartActivity(new Intent(this, typeof(AddPaymentMethodActivity)));
            };

            _ebtBalancePopup = FindViewById<RelativeLayout>(Resource.Id.popupLayout);
            _ebtCardNum = FindViewById<EditText>(Resource.Id.cardNum);
            _ebtSsn = FindViewById<EditText>(Resource.Id.ssn);
            FindViewById<TextView>(Resource.Id.close).Click += (sender, e) =>
            {
                HideEbtBalancePopup();
            };
            FindViewById<Button>(Resource.Id.goButton).Click += (sender, e) =>
            {
                // The card number is checked before the SSN, so only the first missing field is
                // reported.
                if (string.IsNullOrEmpty(_ebtCardNum.Text.Trim()))
                {
                    Toast(Resource.String.enterEbtCardNum, ToastType.Error);
                    return;
                }
                if (string.IsNullOrEmpty(_ebtSsn.Text.Trim()))
                {
                    Toast(Resource.String.enterEbtSSN, ToastType.Error);
                    return;
                }
                HideEbtBalancePopup();
                // The values are stored trimmed on the pending order before the callback runs, so
                // the callback already sees them.
                Helper.finalOrder.EBTCardNumber = _ebtCardNum.Text.Trim();
                Helper.finalOrder.SSN = _ebtSsn.Text.Trim();
                _ebtAction?.Invoke();
            };
        }

        /// <summary>
        /// Lists the saved cards again (a card may have been added meanwhile), followed, for an
        /// order, by EBT and cash on delivery where the store location takes them.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            try
            {
                StartLoading();
                await DataServices.LoadUserCards();
                StopLoading();

                // Clearing first keeps repeated resumes from adding the same cards twice.
                _adapter.Cards.Clear();
                foreach (var card in Helper.globalPaymentMethodList)
                {
                    _adapter.Cards.Add(card);
                }

                // The location is looked up only for an order; a missing business or an unknown id
                // yields null, and then neither extra entry is offered.
                var location = _partOfOrder ? Helper.LastSelectedBusiness?.Locations.FirstOrDefault(l => l.Id == _storeLocationId) : null;
                if (location != null)
                {
                    // EBT needs the location to accept it and the profile to allow EBT orders, and
                    // it is offered only when the order type isn't Delivery.
                    if (location.AcceptsEBT && Helper._fenvolixService.CurrentState.Profile.CanMakeEBTOrders && Helper.finalOrder.Type != OrderType.Delivery)
                    {
                        _adapter.Cards.Add(new UserCard { Id = "-2", Brand = "EBT", Nickname = "EBT", PassedSecurity = true });
                    }
                    // Cash on delivery is offered only for the Delivery type, so EBT and cash on
                    // delivery never appear together.
                    if (location.HasCODPayment && Helper.finalOrder.Type == OrderType.Delivery)
                    {
                        _adapter.Cards.Add(new UserCard { Id = "-4", Brand = "Cash on Delivery", Nickname = "Cash on Delivery", PassedSecurity = true });
                    }
                }

                // One notification after all changes redraws the list once.
                _adapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                // Loading may still be shown when the card load fails, so it is stopped here.
                StopLoading();
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Called by VerifiedCardsAdapter to ask for the EBT card number and the last digits of
        /// the SSN; a valid submit stores them on the order and runs onComplete.
        /// </summary>
        public void ShowEbtBalancePopup(Action onComplete)
        {
            _ebtAction = onComplete;
            // The card number is prefilled from the profile, while the SSN field is emptied on
            // every opening.
            _ebtCardNum.Text = Helper._fenvolixService.CurrentState.Profile.EBTCardNumber;
            _ebtSsn.Text = "";

            // The popup slides up from the bottom of the screen over 200 ms and is made visible at
            // once, so the slide can be seen.
            ObjectAnimator animation = ObjectAnimator.OfFloat(_ebtBalancePopup, "y", MainApplication.ScreenHeight, 0);
            animation.SetDuration(200);
            animation.Start();
            _ebtBalancePopup.Visibility = ViewStates.Visible;
        }

        void HideEbtBalancePopup()
        {
            ObjectAnimator animation = ObjectAnimator.OfFloat(_ebtBalancePopup, "y", 0, MainApplication.ScreenHeight);
            animation.SetDuration(200);
            // The popup is hidden only when the slide-down ends, so it stays visible while it
            // moves out.
            animation.AnimationEnd += (sender, e) =>
            {
                _ebtBalancePopup.Visibility = ViewStates.Gone;
            };
            animation.Start();
        }
    }
}
