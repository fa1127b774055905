/*
 * Shows a donation panel that slides up from the bottom, lets the user choose a preset amount or
 * type one, and then hides the panel. The chosen amount, charity id and charity name are written
 * to Helper.finalOrder, and PaymentMethodsActivity is started for the first location of
 * Helper.LastSelectedBusiness. ShowDonations looks up its views only once and keeps them in
 * fields. It attaches the submit and close handlers only when those views are first found. On
 * every call it rebuilds the preset buttons for the given charity. HideDonations plays the opening
 * animation in reverse and sets the panel to Gone once the slide ends.
 */
using System;
using Android.Views.InputMethods;
using System.Linq;
using Plugin.Geolocator;
using Android.Animation;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using CaldeTo.Core.Client.Models;
using CaldeTo.Droid.Helpers;
using Android.Content;
using Android.App;
using Android.Runtime;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.User;
using Android.Graphics;
using ZXing.Mobile;
using Android.Net;
using CaldeTo.Core.Data;
using CaldeTo.Core.Client.Enums;
using Newtonsoft.Json;
using Android.Util;
using FFImageLoading.Transformations;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity : BaseActivity
    {
        //many other stuff in other partial file......

        private Charity donationCharity;

        public void ShowDonations(Charity selectedCharity)
        {
            HideSoftKeyboard();

            // Each view is looked up only while its field is still null, so later calls reuse the
            // same view objects.
            if (DonationView == null)
                DonationView = FindViewById<RelativeLayout>(Resource.Id.DonationView);

            if (DonationOptionsLayout == null)
                DonationOptionsLayout = FindViewById<LinearLayout>(Resource.Id.DonationOptionsLayout);

            if (DonationEditText == null)
                DonationEditText = FindViewById<EditText>(Resource.Id.DonationEditText);

            if (DonationDescription == null)
                DonationDescription = FindViewById<TextView>(Resource.Id.DonationDescription);

            DonationDescription.Text = selectedCharity.Description;

            //subbmission code

            donationCharity = selectedCharity;


            if (SubmitDonationButton == null)
            {
                SubmitDonationButton = FindViewById<Button>(Resource.Id.SubmitDonationButton);
                // This handler is attached only once, so it reads the donationCharity field when
                // clicked instead of capturing selectedCharity. That way it always checks against
                // the charity shown most recently.
                SubmitDonationButton.Click += (sender, e) =>
                {
                    // Focus moves to the panel before the amount is read.
                    DonationView.RequestFocus();
                    DonationView.RequestFocusFromTouch();
                    // Only "$" is removed before parsing, so "$2.50" becomes "2.50". Empty or
                    // other non-numeric text makes decimal.Parse throw, and the catch below
                    // reports it as an invalid amount.
                    string amount = DonationEditText.Text.Replace("$", "");

                    try
                    {
                        decimal amountDecimal = decimal.Parse(amount);
                        // An amount below the charity's minimum shows an error with the minimum
                        // formatted as currency. The panel stays open.
                        if (amountDecimal < donationCharity.MinDonation)
                            Toast(string.Format(Resources.GetString(Resource.String.donation_min), donationCharity.MinDonation.ToString("C")), ToastType.Error);
                        else
                        {
                            Helper.finalOrder.DonationAmount = amountDecimal;
                            Helper.finalOrder.CharityId = donationCharity.Id;
                            Helper.finalOrder.CharityName = donationCharity.Name;
                            HideDonations();
                            Intent intent = new Intent(this, typeof(PaymentMethodsActivity));
                            intent.PutExtra("PartOfOrder", true);
                            // The location id passed on is the id of the first entry in Locations.
                            intent.PutExtra("StoreLocationId", Helper.LastSelectedBusiness.Locations[0].Id);
                            StartActivity(intent);
                        }
                    }
                    catch (System.Exception)
                    {
                        Toast(Resource.String.donation_invalidAmount, ToastType.Error);
                    }
                };
            }

            //close code

            if (CloseDonationView == null)
            {
                CloseDonationView = FindViewById<TextView>(Resource.Id.CloseDonationView);
                CloseDonationView.Typeface = FontAwesomeFont;
                CloseDonationView.Text = FontAwesome.FATimes;
                CloseDonationView.Click += (sender, e) =>
                {
                    HideDonations();
                };
            }

            // Buttons from earlier calls are cleared so that repeated calls don't add duplicates.
            DonationOptionsLayout.RemoveAllViews();

            //donation amounts code

            if (selectedCharity.Options == null)
                selectedCharity.Options = selectedCharity.OptionsString.Split(',').ToList();

            // Options is built by splitting OptionsString on commas only while it is null, and the
            // list is then kept on the charity. For example, "5,10,25" gives three buttons
            // labelled with those amounts in currency format.
            foreach (string money in selectedCharity.Options)
            {
                decimal amount = decimal.Parse(money);

                Button button = new Button(this);
                button.Background = Resources.GetDrawable(Resource.Drawable.button_theme);
                button.TextSize = 13;
                button.Text = amount.ToString("C");
                button.SetTextColor(Color.White);

                RelativeLayout.LayoutParams layout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                layout.SetMargins(0, 0, 0, 15);

                button.LayoutParameters = layout;

                // amount and selectedCharity are captured per button, so each button writes its
                // own preset value without a minimum check.
                button.Click += (sender, e) =>
                {
                    Helper.finalOrder.DonationAmount = amount;
                    Helper.finalOrder.CharityId = selectedCharity.Id;
                    Helper.finalOrder.CharityName = selectedCharity.Name;
                    HideDonations();
                    Intent intent = new Intent(this, typeof(PaymentMethodsActivity));
                    intent.PutExtra("PartOfOrder", true);
                    intent.PutExtra("StoreLocationId", Helper.LastSelectedBusiness.Locations[0].Id);
                    StartActivity(intent);
                };

                DonationOptionsLayout.AddView(button);
            }

            // The fade to full opacity and the slide from the screen's height to y 0 both last 200
            // ms and run together. The panel is made visible right after they start.
            ObjectAnimator fade = ObjectAnimator.OfFloat(DonationView, "alpha", 1f);
            ObjectAnimator animation = ObjectAnimator.OfFloat(DonationView, "y", MainApplication.ScreenHeight, 0f);

            animation.SetDuration(200);
            fade.SetDuration(200);
            animation.Start();
            fade.Start();

            DonationView.Visibility = ViewStates.Visible;

        }
        private void HideDonations()
        {
            // Visibility is set to Gone only when the slide ends, so the panel stays visible while
            // it moves off screen.
            ObjectAnimator fade = ObjectAnimator.OfFloat(DonationView, "alpha", 0f);
            ObjectAnimator animation = ObjectAnimator.OfFloat(DonationView, "y", 0f, MainApplication.ScreenHeight);

            animation.SetDuration(200);
            fade.SetDuration(200);

            animation.AnimationEnd += (sender, e) =>
            {
                DonationView.Visibility = ViewStates.Gone;
            };

            animation.Start();
            fade.Start();
        }
        /// <summary>
        /// Hides the keyboard first, then prepares the order item before showing the add popup.
        /// </summary>
        public void ShowItemAddPopup(MenuItem item)
        {
            HideSoftKeyboard();

            InitOrderItem(item);

            ShowAddPopup(item);
        }

        /// <summary>
        /// Does nothing when no view has focus, and ignores any exception thrown while hiding the
        /// keyboard.
        /// </summary>
        public void HideSoftKeyboard()
        {
            try
            {
                var currentFocus = CurrentFocus;
                if (null != currentFocus)
                {
                    var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                    imm.HideSoftInputFromWindow(currentFocus.WindowToken, 0);
                }
            }
            catch (Exception) { }
        }
    }
}
