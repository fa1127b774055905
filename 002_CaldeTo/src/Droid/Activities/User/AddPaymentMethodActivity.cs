/*
 * An Android screen for adding a payment card. OnCreate builds a form with card-brand logos, text
 * fields and a month/year expiry picker. It wires two buttons: one opens the Card.IO scanner, and
 * the other validates the fields and submits the card. A scan comes back through OnActivityResult,
 * which copies the recognised values into the same fields the user edits. Submitting runs
 * Validate, builds a UserCard and sends it with CreateUserCard. If the server accepts it, the
 * activity reloads the user's cards and finishes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Card.IO;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Helpers;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using Java.Lang.Reflect;
using Plugin.CurrentActivity;

namespace CaldeTo.Droid.Activities.User
{
    [Activity(Label = "Syvator ToGo")]
    public class AddPaymentMethodActivity : SyvatorActivity
    {
        /// <summary>
        /// Only the month and year of this picker are used. The day column is hidden in OnCreate,
        /// and the day is forced to 1 wherever an expiry date is built.
        /// </summary>
        private DatePicker datePicker;
        private EditText _nameOnCard, _cardNumber, _cvv, _zipcode;

        /// <summary>
        /// Sets the base activity's bar options: a top bar with a back button and the AddCard
        /// title, and no profile or bottom bar.
        /// </summary>
        public AddPaymentMethodActivity() : base()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.AddCard;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout is inflated without a parent and then appended to ContentView. That cast
            // requires the base activity's content view to be a ViewGroup.
            View view = this.LayoutInflater.Inflate(Resource.Layout.Payment_Add_PaymentMethod_Screen, null, false);

            ((ViewGroup)ContentView).AddView(view);

            // Five logos share the screen width, with 10 px margins on each side, so each logo
            // loses 20 px. For a width of 1080: (1080 - 100) / 5 = 196, and 5 × 196 + 5 × 20 =
            // 1080, which fills the row exactly.
            int drawableSize = (MainApplication.ScreenWidth - 100) / 5;
            LinearLayout linearLayout = FindViewById<LinearLayout>(Resource.Id.linearLayout_card_icons);

            // Each of the five blocks below builds one logo view with the same square size and
            // margins. The blocks append in order, which sets the left-to-right order of the
            // logos.
            CustomImageView dinersImg = new CustomImageView(this)
            {
                LayoutParameters = new FrameLayout.LayoutParams(drawableSize, drawableSize)
                {
                    LeftMargin = 10,
                    RightMargin = 10
                }
            };
            dinersImg.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.diners_club_card_logo));
            linearLayout.AddView(dinersImg);

            CustomImageView philippineChequeImg = new CustomImageView(this)
            {
                LayoutParameters = new FrameLayout.LayoutParams(drawableSize, drawableSize)
                {
                    LeftMargin = 10,
                    RightMargin = 10
                }
            };
            philippineChequeImg.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.philippine_cheque_logo));
            linearLayout.AddView(philippineChequeImg);

            CustomImageView masterCardImg = new CustomImageView(this)
            {
                LayoutParameters = new FrameLayout.LayoutParams(drawableSize, drawableSize)
                {
                    LeftMargin = 10,
                    RightMargin = 10
                }
            };
            masterCardImg.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.mastercard_logo));
            linearLayout.AddView(masterCardImg);

            CustomImageView nanaco = new CustomImageView(this)
            {
                LayoutParameters = new FrameLayout.LayoutParams(drawableSize, drawableSize)
                {
                    LeftMargin = 10,
                    RightMargin = 10
                }
            };
            nanaco.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.nanaco_2));
            linearLayout.AddView(nanaco);

            CustomImageView visa = new CustomImageView(this)
            {
                LayoutParameters = new FrameLayout.LayoutParams(drawableSize, drawableSize)
                {
                    LeftMargin = 10,
                    RightMargin = 10
                }
            };
            visa.SetImageDrawable(Resources.GetDrawable(Resource.Drawable.visa));
            linearLayout.AddView(visa);

            _nameOnCard = FindViewById<EditText>(Resource.Id.editText_name_on_card);
            _cardNumber = FindViewById<EditText>(Resource.Id.editText_card_number);
            _cvv = FindViewById<EditText>(Resource.Id.editText_cvv);
            _zipcode = FindViewById<EditText>(Resource.Id.editText_zipcode);
            datePicker = FindViewById<DatePicker>(Resource.Id.datePicker_expiration_date);

            // Sets the picker's earliest date to today, so no earlier expiry can be chosen.
            Java.Util.Calendar minDate = Java.Util.Calendar.GetInstance(Java.Util.TimeZone.Default);
            // Java Calendar months are zero-based, so the .NET month is reduced by one. For
            // example, March (3) becomes 2.
            minDate.Set(DateTime.Today.Year, DateTime.Today.Month - 1, DateTime.Today.Day);
            datePicker.MinDate = minDate.TimeInMillis;

            // Hides day column from date picker https://stackoverflow.com/questions/7666851/removing-day-column-from-date-picker
            // For API level 21 and above
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                // Looks up the platform's internal "day" view id. GetIdentifier returns 0 when no
                // such resource exists, and in that case the day column is left visible.
                int datePickerDayId = this.Resources.GetIdentifier("day", "id", "android");
                if (datePickerDayId != 0)
                {
                    View dayPickerView = (View)datePicker.FindViewById(datePickerDayId);

                    if (dayPickerView is not null)
                    {
                        dayPickerView.Visibility = Android.Views.ViewStates.Gone;
                    }
                }
            }
            // For older versions
            else
            {
                // Below API 21 the day spinner is found by reflection over the picker's declared
                // fields named mDayPicker or mDaySpinner. If reading a field throws
                // IllegalAccessException, the day column simply stays visible.
                Field[] datePickerfFields = datePicker.Class.GetDeclaredFields();
                foreach (Field datePickerField in datePickerfFields)
                {
                    if (datePickerField.Name == "mDayPicker" || datePickerField.Name == "mDaySpinner")
                    {
                        datePickerField.Accessible = false;
                        try
                        {
                            View dayPicker = (View)datePickerField.Get(datePicker);
                            if (dayPicker is not null)
                            {
                                dayPicker.Visibility = Android.Views.ViewStates.Gone;
                            }
                        }
                        catch (Java.Lang.IllegalAccessException)
                        {
                        }
                    }
                }
            }

            Button btnScanCard = FindViewById<Button>(Resource.Id.button_scan_card);
            // Submit handler. It checks connectivity first, then normalises the fields, validates
            // them, builds the card and sends it. The loading indicator is started only after
            // validation passes.
            btnScanCard.Click += async (sender, e) =>
            {
                if (!CaldeTo.Core.Helpers.Helper.HasInternetConnectivity)
                {
                    var customView = LayoutInflater.Inflate(Resource.Layout.Global_Error_No_Internet_Layout, null);
                    Toast(Resources.GetString(Resource.String.No_Network_Connection), ToastType.Error);
                    return;
                }

                // Hyphens are removed before validation, so "4111-1111-1111-1111" is checked as
                // "4111111111111111".
                string cardNumber = _cardNumber.Text.Trim().Replace("-", "");
                string cvv = _cvv.Text.Trim();
                string zipcode = _zipcode.Text.Trim();
                // Only the month and year are read from the picker. Both are formatted as strings
                // and parsed back into a date below.
                string expMonth = datePicker.DateTime.ToString("MM");
                string expYear = datePicker.DateTime.ToString("yyyy");

                if (Validate(_nameOnCard.Text.Trim(), cardNumber, cvv, zipcode))
                {
                    try
                    {
                        StartLoading();
                        Core.Data.DataServices.RegisterInteraction(Core.Client.Enums.InteractionType.AddedPayment, null, null);
                        UserCard userCard = new Core.Client.Models.UserCard();
                        // Validate has already accepted the number at this point. For
                        // "4111111111111111", Last4 is "1111".
                        userCard.Last4 = cardNumber.Replace("-", "").Substring(cardNumber.Replace("-", "").Length - 4);
                        userCard.Number = cardNumber.Replace("-", "");

                        // Builds a date on the first of the chosen month, so ExpMonth always has
                        // two digits (for example "07") and ExpYear has four.
                        DateTime itemDateTime = new DateTime(int.Parse(expYear), int.Parse(expMonth), 1);
                        userCard.ExpMonth = String.Format("{0:MM}", itemDateTime);
                        userCard.ExpYear = itemDateTime.Year.ToString();
                        userCard.CardholderName = _nameOnCard.Text.Trim();
                        userCard.Name = _nameOnCard.Text.Trim();
                        userCard.NameOnCard = _nameOnCard.Text.Trim();

                        // Brand stores the PaymentType enum's integer value as a string. Nickname
                        // therefore has the form "<brand value>-<last 4 digits>".
                        userCard.Brand = Convert.ToInt32(CreditCardValidator.DeterminePaymentType(userCard.Number)).ToString();
                        userCard.Nickname = userCard.Brand + "-" + userCard.Last4;

                        userCard.AddressZip = zipcode;
                        userCard.Cvc = cvv;

                        // On success the card list is reloaded before Finish. On failure only the
                        // CVV and zipcode are cleared, so the user can correct and resubmit
                        // without retyping the name and number.
                        if (await CreateUserCard(userCard))
                        {
                            await Core.Data.DataServices.LoadUserCards();
                            StopLoading();
                            Finish();
                        }
                        else
                        {
                            _cvv.Text = String.Empty;
                            _zipcode.Text = String.Empty;
                            var customView = LayoutInflater.Inflate(Resource.Layout.Global_Error_No_Internet_Layout, null);
                            Toast(Resources.GetString(Resource.String.Error_Creating_Payment_Method), ToastType.Error);
                            StopLoading();
                        }
                    }
                    catch (Exception)
                    {
                        // An exception from any step above only stops the loading indicator; no
                        // message is shown.
                        StopLoading();
                    }
                }
            };

            // Opens the Card.IO scanner. It asks for expiry and CVV but not a postal code. The
            // result comes back through OnActivityResult under request code 101.
            Button btnMyLocationField = FindViewById<Button>(Resource.Id.button_my_location);
            btnMyLocationField.Click += (object sender, EventArgs e) =>
            {
                Intent intent = new Intent(this, typeof(CardIOActivity));
                intent.PutExtra(CardIOActivity.ExtraRequireExpiry, true);
                intent.PutExtra(CardIOActivity.ExtraRequireCvv, true);
                intent.PutExtra(CardIOActivity.ExtraRequirePostalCode, false);
                intent.PutExtra(CardIOActivity.ExtraUseCardioLogo, true);
                StartActivityForResult(intent, 101);
            };
        }

        /// <summary>
        /// Every result that carries data is treated as a scan; the request code and result code
        /// are not checked. Only non-empty scanned values overwrite the fields, so anything the
        /// user typed for a missing value is kept.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (data != null)
            {
                CreditCard card = data.GetParcelableExtra(CardIOActivity.ExtraScanResult).JavaCast<CreditCard>();

                if (!string.IsNullOrEmpty(card.CardholderName))
                {
                    _nameOnCard.Text = card.CardholderName;
                }

                if (!string.IsNullOrEmpty(card.CardNumber))
                {
                    _cardNumber.Text = card.CardNumber;
                }

                if (!string.IsNullOrEmpty(card.PostalCode))
                {
                    _zipcode.Text = card.PostalCode;
                }

                if (!string.IsNullOrEmpty(card.Cvv))
                {
                    _cvv.Text = card.Cvv;
                }
                // The expiry is always set from the scan, again on the first of the month.
                datePicker.DateTime = new DateTime(card.ExpiryYear, card.ExpiryMonth, 1);
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order. The first failure shows its own error toast and
        /// returns false, so the user sees one problem at a time. It returns true only when every
        /// check passes.
        /// </summary>
        private bool Validate(string nameOnCard, string cardNum, string cvv, string zipcode)
        {
            if (string.IsNullOrEmpty(nameOnCard))
            {
                Toast(Resources.GetString(Resource.String.Please_enter_name_on_card), ToastType.Error);
                return false;
            }

            if (string.IsNullOrEmpty(cardNum))
            {
                Toast(Resources.GetString(Resource.String.Please_enter_card_number), ToastType.Error);
                return false;
            }

            // Number validity and accepted card type are checked separately, so a valid number of
            // an unaccepted brand gets its own message.
            if (!CreditCardValidator.IsValidNumber(cardNum))
            {
                Toast(Resources.GetString(Resource.String.Card_number_is_invalid), ToastType.Error);
                return false;
            }

            if (!CreditCardValidator.IsValidCardType(cardNum))
            {
                Toast(Resources.GetString(Resource.String.We_dont_accept_this_type_of_card), ToastType.Error);
                return false;
            }

            if (string.IsNullOrEmpty(cvv))
            {
                Toast(Resources.GetString(Resource.String.Please_enter_card_cvv), ToastType.Error);
                return false;
            }
            else
            {
                CreditCardValidator.PaymentType paymentType =
                    CreditCardValidator.DeterminePaymentType(cardNum);

                // The first check rejects a CVV that is too short and the second rejects one that
                // is too long. Together they require exactly 4 digits for American Express and
                // exactly 3 for every other type. For example, "1234" fails for a non-Amex card,
                // and "123" fails for Amex.
                if ((cvv.Length < 3 && paymentType != CreditCardValidator.PaymentType.AmericanExpress) ||
                    (cvv.Length < 4 && paymentType == CreditCardValidator.PaymentType.AmericanExpress))
                {
                    Toast(Resources.GetString(Resource.String.Card_cvv_is_invalid), ToastType.Error);
                    return false;
                }

                if ((cvv.Length > 3 && paymentType != CreditCardValidator.PaymentType.AmericanExpress) ||
                    (cvv.Length > 4 && paymentType == CreditCardValidator.PaymentType.AmericanExpress))
                {
                    Toast(Resources.GetString(Resource.String.Card_cvv_is_invalid), ToastType.Error);
                    return false;
                }
            }

            // The zipcode is checked for presence first, then its format is checked with
            // Formatter.IsValidZipCode.
            if (string.IsNullOrEmpty(zipcode))
            {
                Toast(Resources.GetString(Resource.String.Please_enter_billing_address_zipcode), ToastType.Error);
                return false;
            }
            else if (!Formatter.IsValidZipCode(zipcode))
            {
                Toast(Resources.GetString(Resource.String.Invalid_billing_address_zipcode), ToastType.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the card to the service and returns true only in one case: the HTTP status is
        /// successful, the response has no Error and it has a non-empty Message. Every other
        /// outcome, including any exception, returns false. The caller then shows its own generic
        /// error.
        /// </summary>
        private async Task<bool> CreateUserCard(UserCard card)
        {
            try
            {
                // Only the name, number, expiry, zipcode and CVC are sent. The brand and nickname
                // are not part of the request.
                RestResponse<FenvolixBaseResponse<UserCard>> response = await CaldeTo.Core.Helpers.Helper._fenvolixService.SendAsync<CreateUserCardRequest, UserCard>(
                        new CreateUserCardRequest(card.Name, card.Number, card.ExpMonth, card.ExpYear, card.AddressZip, card.Cvc));

                if (response.IsSuccessStatusCode)
                {
                    // A successful HTTP status can still carry an application-level error. Its
                    // text is shown to the user as it stands.
                    if (!string.IsNullOrEmpty(response.DeserializedResponse.Error))
                    {
                        var customView = LayoutInflater.Inflate(Resource.Layout.Global_Error_No_Internet_Layout, null);
                        Toast(response.DeserializedResponse.Error, ToastType.Error);
                        return false;
                    }
                    else if (!string.IsNullOrEmpty(response.DeserializedResponse.Message))
                    {
                        var customView = LayoutInflater.Inflate(Resource.Layout.Global_Happy_Message_Layout, null);
                        Toast(response.DeserializedResponse.Message, ToastType.Success);
                        // The new card returned in Data is added to the shared list only if that
                        // list already exists. It is not created here.
                        if (Core.Helpers.Helper.globalPaymentMethodList != null)
                        {
                            Core.Helpers.Helper.globalPaymentMethodList.Add(response.DeserializedResponse.Data);
                        }
                        return true;
                    }
                    else
                    {
                        // This is reached when neither Error nor Message is set. The method falls
                        // through to return false after any toast.
                        if (response.DeserializedResponse != null)
                        {
                            var customView = LayoutInflater.Inflate(Resource.Layout.Global_Error_No_Internet_Layout, null);
                            Toast(response.DeserializedResponse.Error, ToastType.Error);
                        }
                        else if (string.IsNullOrEmpty(response.ReasonPhrase))
                        {
                            var customView = LayoutInflater.Inflate(Resource.Layout.Global_Error_No_Internet_Layout, null);
                            Toast(response.ReasonPhrase, ToastType.Error);
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
