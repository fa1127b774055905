/*
 * Runs the slide-up popups of a partial activity class: the license plate choice, a yes/no
 * question with caller-supplied actions, and a delivery tax notice. It also declares the view
 * fields that back the title bar, cart and other popups. Each Show method looks up its views and
 * attaches handlers only the first time it runs, while the popup field is still null. Every later
 * call only refreshes text and state, then animates the layout's y from
 * MainApplication.ScreenHeight to 0 over 200 ms. Hiding runs the reverse animation and sets the
 * layout to Gone when it ends. Choices and labels are read from
 * Helper._fenvolixService.CurrentState, which all the popups share.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Card.IO;
using CaldeTo;
using CaldeTo.Core;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid;
using CaldeTo.Droid.Activities;
using CaldeTo.Droid.Helpers;
using FlyOutMenu;
using Java.Lang;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Android.Content.Res;
using Android.Net;

namespace CaldeTo.Droid.Activities
{
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme", LaunchMode = LaunchMode.SingleTop)]
    public partial class SyvatorActivity : BaseActivity
    {
        /// <summary>
        /// The base constructor gets the profile's PreferredLanguage as a string, read at
        /// construction. CurrentState.Profile must therefore be loaded before Android creates this
        /// activity.
        /// </summary>
        public SyvatorActivity() : base(Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString()) { }

        #region License Plate

        #region Declarations
        /// <summary>
        /// Being non-null also marks that the license plate views were looked up and their handlers
        /// attached, which keeps the handlers from being added twice.
        /// </summary>
        private ScrollView LicensePlatPopup;
        private Button LicensPlateSubmitButton;
        private TextView LicensePlatePopupHeader, LicensePlatePopupDescription;
        private TextView evenLicesnseDescription, oddLicesnseDescription, bothLicesnseDescription;
        private CustomImageView evenImage,  oddImage, bothImage;
        private CardView EvenButton, OddButton, BothButton;
         
        /// <summary>
        /// The type the user has highlighted in the popup. LicensePlateButtonClicked sets it, and
        /// the submit handler sends it, so it can differ from the type saved in the profile.
        /// </summary>
        private LicensePlateType SelectedLicensePlateType = LicensePlateType.NotSet;
        #endregion

        /// <summary>
        /// Shows the license plate popup. The profile's saved type decides how it behaves: with
        /// NotSet the user can pick and submit, and with any other type the popup only shows the
        /// saved choice.
        /// </summary>
        public void ShowLicensePlatePopup()
        {
            HideSoftKeyboard();
            if (LicensePlatPopup == null)
            {
                LicensePlatPopup = FindViewById<ScrollView>(Resource.Id.licensePlatePopup);
                LicensPlateSubmitButton = FindViewById<Button>(Resource.Id.licensPlateSubmitButton);
                LicensePlatePopupHeader = FindViewById<TextView>(Resource.Id.licensePlatePopupHeader);
                LicensePlatePopupDescription = FindViewById<TextView>(Resource.Id.licensePlatePopupDescription);
                evenLicesnseDescription = FindViewById<TextView>(Resource.Id.evenLicesnseDescription);
                oddLicesnseDescription = FindViewById<TextView>(Resource.Id.oddLicesnseDescription);
                bothLicesnseDescription = FindViewById<TextView>(Resource.Id.bothLicesnseDescription);

                evenImage = FindViewById<CustomImageView>(Resource.Id.evenImage);
                oddImage = FindViewById<CustomImageView>(Resource.Id.oddImage);
                bothImage = FindViewById<CustomImageView>(Resource.Id.bothImage);

                EvenButton = FindViewById<CardView>(Resource.Id.evenButton);
                OddButton = FindViewById<CardView>(Resource.Id.oddButton);
                BothButton = FindViewById<CardView>(Resource.Id.bothButton);


                // The empty handler makes the popup root clickable, so taps inside it are consumed
                // and don't reach the views behind it.
                LicensePlatPopup.Click += delegate (object sender, EventArgs e) {
                    return;
                };
                // A choice can be made only while the profile has no saved type. Tapping a
                // different type after one is saved shows the support phone and email alert, and
                // tapping the saved type does nothing. The odd and both cards below follow the
                // same rule.
                EvenButton.Click += delegate
                {
                    if (Helper._fenvolixService.CurrentState.Profile.LicensePlateType == LicensePlateType.NotSet)
                    {
                        LicensePlateButtonClicked(LicensePlateType.EndsOnEven);
                    }
                    else if (Helper._fenvolixService.CurrentState.Profile.LicensePlateType != LicensePlateType.EndsOnEven)
                    {
                        Alert(Helper.AppName, string.Format(Resources.GetString(Resource.String.contact_store_alert), Helper._fenvolixService.CurrentState.SupportPhone, Helper._fenvolixService.CurrentState.SupportEmail), "ok");
                    }
                };
                OddButton.Click += delegate
                {
                    if (Helper._fenvolixService.CurrentState.Profile.LicensePlateType == LicensePlateType.NotSet)
                    {
                        LicensePlateButtonClicked(LicensePlateType.EndsOnOdd);
                    }
                    else if (Helper._fenvolixService.CurrentState.Profile.LicensePlateType != LicensePlateType.EndsOnOdd)
                    {
                        Alert(Helper.AppName, string.Format(Resources.GetString(Resource.String.contact_store_alert), Helper._fenvolixService.CurrentState.SupportPhone, Helper._fenvolixService.CurrentState.SupportEmail), "ok");
                    }
                };
                BothButton.Click += delegate
                {
                    if (Helper._fenvolixService.CurrentState.Profile.LicensePlateType == LicensePlateType.NotSet)
                    {
                        LicensePlateButtonClicked(LicensePlateType.Both);
                    }
                    else if (Helper._fenvolixService.CurrentState.Profile.LicensePlateType != LicensePlateType.Both)
                    {
                        Alert(Helper.AppName, string.Format(Resources.GetString(Resource.String.contact_store_alert), Helper._fenvolixService.CurrentState.SupportPhone, Helper._fenvolixService.CurrentState.SupportEmail), "ok");
                    }
                };

                // With no saved type, a selection is required; otherwise the error alert shows and
                // nothing is sent. The server's message is shown whether or not the update
                // succeeded. Once a type is saved, this button only closes the popup.
                LicensPlateSubmitButton.Click += async delegate
                {
                    if (Helper._fenvolixService.CurrentState.Profile.LicensePlateType == LicensePlateType.NotSet)
                    {
                        if (SelectedLicensePlateType == LicensePlateType.NotSet)
                        {
                            Alert(Helper.AppName, Resources.GetString(Resource.String.must_choose_license_plate_type_error), "ok");
                            return;
                        }
                        // The loading indicator stays up across the awaited call, and StopLoading
                        // runs before the response is checked, so it also clears on a failed
                        // response.
                        StartLoading();
                        var response = await DataServices.UpdateLicensePlateInfo(SelectedLicensePlateType);
                        StopLoading();
                        if (response.IsSuccess)
                        {
                            HideLicensePlatePopup();
                            // The state refresh runs on a worker thread and isn't awaited, so the
                            // popup closes before the profile carries the new type. Until the
                            // refresh finishes, another Show still treats the profile as NotSet.
                            Task.Run(async () => await Helper._fenvolixService.RefreshStateAndProfile());
                        }
                        if (!string.IsNullOrEmpty(response.Message))
                        {
                            Alert(Helper.AppName, response.Message, "ok");
                        }
                    }
                    else
                    {
                        HideLicensePlatePopup();
                    }
                };
            }

            // Each show resets the highlight and SelectedLicensePlateType to the saved profile
            // value. An unsaved pick from an earlier show is dropped, and with NotSet no card is
            // highlighted.
            LicensePlateButtonClicked(Helper._fenvolixService.CurrentState.Profile.LicensePlateType);

            LicensePlatePopupHeader.SetText(Resource.String.read_carefully);
            LicensePlatePopupDescription.SetText(Resource.String.license_plate_requirement_desc);
            // The button reads as an update action only when there is something to submit.
            // Otherwise it reads as OK and just closes the popup.
            if (Helper._fenvolixService.CurrentState.Profile.LicensePlateType == LicensePlateType.NotSet)
            {
                LicensPlateSubmitButton.SetText(Resource.String.update_label);
            }
            else
            {
                LicensPlateSubmitButton.SetText(Resource.String.ok);
            }
           

            int evenRes = Resource.Drawable.even_icon;
            int oddRes = Resource.Drawable.odd_icon;
            int bothRes = Resource.Drawable.even_or_odd_icon;

            // Only Language.es swaps in the Spanish artwork. Every other language keeps the
            // default icons set just above.
            if (Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.es)
            {
                evenRes = Resource.Drawable.even_icon_spanish;
                oddRes = Resource.Drawable.odd_icon_spanish;
                bothRes = Resource.Drawable.even_or_odd_icon_spanish;
            }

            evenImage.SetImageResource(evenRes);
            oddImage.SetImageResource(oddRes);
            bothImage.SetImageResource(bothRes);

            evenLicesnseDescription.SetText(Resource.String.license_plate_even_option);
            oddLicesnseDescription.SetText(Resource.String.license_plate_odd_option);
            bothLicesnseDescription.SetText(Resource.String.license_plate_even_odd_option);
            
            // Starts the layout one screen height below its final place and slides it to y = 0.
            // For example, with ScreenHeight 1920 it moves from 1920 to 0 in 200 ms.
            ObjectAnimator slideUp = ObjectAnimator.OfFloat(LicensePlatPopup, "y", MainApplication.ScreenHeight, 0);
            slideUp.SetDuration(200);
            slideUp.Start();
            LicensePlatPopup.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Slides the popup back down to ScreenHeight. The popup stays Visible until the animation
        /// finishes.
        /// </summary>
        private void HideLicensePlatePopup()
        {
            ObjectAnimator slideDown = ObjectAnimator.OfFloat(LicensePlatPopup, "y", 0, MainApplication.ScreenHeight);
            slideDown.SetDuration(200);
            // Gone is set only at the end of the animation, so the slide-down stays visible
            // instead of the popup vanishing at once.
            slideDown.AnimationEnd += delegate
            {
                LicensePlatPopup.Visibility = ViewStates.Gone; 
            };
            slideDown.Start();
        }

        /// <summary>
        /// Clears all three cards to white and then highlights the one matching the type. NotSet,
        /// or any other value, leaves all three white, but it is still stored as the selection.
        /// </summary>
        private void LicensePlateButtonClicked(LicensePlateType type)
        {
            // If any of the view calls throws, the exception is caught and ignored, and
            // SelectedLicensePlateType keeps its earlier value.
            try
            {
                EvenButton.SetBackgroundColor(Color.White);
                OddButton.SetBackgroundColor(Color.White);
                BothButton.SetBackgroundColor(Color.White);

                if (type == LicensePlateType.EndsOnEven)
                {
                    EvenButton.SetBackgroundResource(Resource.Color.metropolis_color);
                }
                else if (type == LicensePlateType.EndsOnOdd)
                {
                    OddButton.SetBackgroundResource(Resource.Color.metropolis_color);
                }
                else if (type == LicensePlateType.Both)
                {
                    BothButton.SetBackgroundResource(Resource.Color.metropolis_color);
                }
                SelectedLicensePlateType = type;
            }
            catch (System.Exception)
            {
                
            }  
        }
        #endregion

        #region Question Popup

        #region Declarations
        private RelativeLayout QuestionPopupLayout;
        private LinearLayout QuestionPopupWhiteBackground;
        private TextView CloseQuestionPopupLayout;
        private TextView QuestionPopupTitle, QuestionPopupMessage;
        private Button QuestionPopupPrimaryButton, QuestionPopupSecondaryButton;

        /// <summary>
        /// The button actions for the current question. Each show replaces them, and
        /// HideQuestionPopup clears them.
        /// </summary>
        private Action QuestionPrimaryCallback;
        private Action QuestionSecondaryCallback;
        /// <summary>
        /// Holds the last slide-down so that a new show can cancel it before its own slide-up
        /// starts.
        /// </summary>
        private ObjectAnimator QuestionSlideDown;
        #endregion

        /// <summary>
        /// Shows a question whose title and message come from string resources. The primary and
        /// secondary buttons only run their callbacks and don't close the popup. A callback that
        /// wants the popup gone must call HideQuestionPopup itself.
        /// </summary>
        public void ShowQuestionPopup(int titleRes, int messageRes, Action primaryCallback, Action secondaryCallback, int primaryRes = Resource.String.yes, int secondaryRes = Resource.String.no)
        {
            HideSoftKeyboard();
            // Either overload of ShowQuestionPopup can run first. Whichever does looks up the
            // views and wires the handlers, and the null check keeps the other overload from
            // adding them again.
            if (QuestionPopupLayout == null)
            {
                QuestionPopupLayout = FindViewById<RelativeLayout>(Resource.Id.questionPopupLayout);
                QuestionPopupWhiteBackground = FindViewById<LinearLayout>(Resource.Id.questionPopupWhiteBackground);
                CloseQuestionPopupLayout = FindViewById<TextView>(Resource.Id.closeQuestionPopupLayout);
                QuestionPopupTitle = FindViewById<TextView>(Resource.Id.questionPopupTitle);
                QuestionPopupMessage = FindViewById<TextView>(Resource.Id.questionPopupMessage);
                QuestionPopupPrimaryButton = FindViewById<Button>(Resource.Id.questionPopupPrimaryButton);
                QuestionPopupSecondaryButton = FindViewById<Button>(Resource.Id.questionPopupSecondaryButton);
               
                
                CloseQuestionPopupLayout.Click += delegate
                {
                    HideQuestionPopup();
                };

                CloseQuestionPopupLayout.Typeface = FontAwesomeFont;
                CloseQuestionPopupLayout.Text = FontAwesome.FATimes;

                // A tap on the dimmed area outside the white card dismisses the question. The
                // card's own empty handler below consumes taps inside it, so they don't reach this
                // handler.
                QuestionPopupLayout.Click += delegate
                {
                    HideQuestionPopup();
                };

                QuestionPopupWhiteBackground.Click += delegate
                {
                    return;
                };

                QuestionPopupPrimaryButton.Click += delegate
                {
                    QuestionPrimaryCallback?.Invoke();
                };

                QuestionPopupSecondaryButton.Click += delegate
                {
                    QuestionSecondaryCallback?.Invoke();
                };
               
            }

            QuestionPopupTitle.SetText(titleRes);
            QuestionPopupMessage.SetText(messageRes);
            // Cancelling the previous slide-down stops it from moving the layout while the new
            // slide-up runs. The popup is made Visible at the end of this method, after the
            // cancel.
            QuestionSlideDown?.Cancel();
            QuestionPrimaryCallback = primaryCallback;
            QuestionSecondaryCallback = secondaryCallback;
            QuestionPopupPrimaryButton.SetText(primaryRes);
            QuestionPopupSecondaryButton.SetText(secondaryRes);

           


            ObjectAnimator slideUp = ObjectAnimator.OfFloat(QuestionPopupLayout, "y", MainApplication.ScreenHeight, 0);
            slideUp.SetDuration(200);
            slideUp.Start();
            QuestionPopupLayout.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Same as the resource overload, but the title and message are plain strings. The button
        /// labels are still resource ids, and they default to yes and no.
        /// </summary>
        public void ShowQuestionPopup(string title, string message, Action primaryCallback, Action secondaryCallback, int primaryRes = Resource.String.yes, int secondaryRes = Resource.String.no)
        {
            HideSoftKeyboard();
            if (QuestionPopupLayout == null)
            { 
                QuestionPopupLayout = FindViewById<RelativeLayout>(Resource.Id.questionPopupLayout);
                QuestionPopupWhiteBackground = FindViewById<LinearLayout>(Resource.Id.questionPopupWhiteBackground);
                CloseQuestionPopupLayout = FindViewById<TextView>(Resource.Id.closeQuestionPopupLayout);
                QuestionPopupTitle = FindViewById<TextView>(Resource.Id.questionPopupTitle);
                QuestionPopupMessage = FindViewById<TextView>(Resource.Id.questionPopupMessage);
                QuestionPopupPrimaryButton = FindViewById<Button>(Resource.Id.questionPopupPrimaryButton);
                QuestionPopupSecondaryButton = FindViewById<Button>(Resource.Id.questionPopupSecondaryButton);


                CloseQuestionPopupLayout.Click += delegate
                {
                    HideQuestionPopup();
                };

                CloseQuestionPopupLayout.Typeface = FontAwesomeFont;
                CloseQuestionPopupLayout.Text = FontAwesome.FATimes;

                QuestionPopupLayout.Click += delegate
                {
                    HideQuestionPopup();
                };

                QuestionPopupWhiteBackground.Click += delegate
                {
                    return;
                };

                QuestionPopupPrimaryButton.Click += delegate
                {
                    QuestionPrimaryCallback?.Invoke();
                };

                QuestionPopupSecondaryButton.Click += delegate
                {
                    QuestionSecondaryCallback?.Invoke();
                };

            }

            QuestionPopupTitle.Text = title;
            QuestionPopupMessage.Text = message;
            QuestionSlideDown?.Cancel();
            QuestionPrimaryCallback = primaryCallback;
            QuestionSecondaryCallback = secondaryCallback;
            QuestionPopupPrimaryButton.SetText(primaryRes);
            QuestionPopupSecondaryButton.SetText(secondaryRes);

            ObjectAnimator slideUp = ObjectAnimator.OfFloat(QuestionPopupLayout, "y", MainApplication.ScreenHeight, 0);
            slideUp.SetDuration(200);
            slideUp.Start();
            QuestionPopupLayout.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Clears both callbacks before animating, so a button tapped during the slide-down does
        /// nothing. Moving focus to ContentView takes it away from the popup.
        /// </summary>
        public void HideQuestionPopup()
        {
            QuestionPrimaryCallback = null;
            QuestionSecondaryCallback = null;
            ContentView.RequestFocusFromTouch();
            ObjectAnimator slideDown = ObjectAnimator.OfFloat(QuestionPopupLayout, "y", 0, MainApplication.ScreenHeight);
            // Stored so that a ShowQuestionPopup call made during these 200 ms can cancel the
            // slide-down.
            QuestionSlideDown = slideDown;
            slideDown.SetDuration(200);
            slideDown.AnimationEnd += delegate
            {
                QuestionPopupLayout.Visibility = ViewStates.Gone;
            };
            slideDown.Start();
        }
        #endregion

        /// <summary>
        /// Public settings, read elsewhere. BarTitleResource starts at -1, and BarTitleString
        /// starts empty.
        /// </summary>
        public bool EnableRefreshControl = false;
        public int BarTitleResource = -1;

        public string BarTitleString = "";

        public TextView bartitle;
        /// <summary>
        /// Sets the title bar text directly. bartitle must be assigned before this is called, or
        /// the call throws a NullReferenceException.
        /// </summary>
        public void SetBarTitle(string title)
        {
            bartitle.Text = title;
        }

        public RelativeLayout SyvatorButtonLayout;
        public Action LeftBarButtonClick { get; set; }

        public Action BackButtonOverride { get; set; }

        public FrameLayout ContentView;
        public RelativeLayout ProgressBar;

        public FlyOutContainer menu;
        public FrameLayout topBar, bottomBar;
        public LinearLayout syvatorButton;
        private LinearLayout nonProfileLayout;
        private LinearLayout profileLayout;
        private View BackButton;
        private TextView CartBadge;
        private TextView CartAmount;
        public View CartButton;
        /// <summary>
        /// Public flags and the -1 icon id are plain defaults, and nothing in this code sets them.
        /// </summary>
        public bool ShouldHideCart = false;
        public CustomImageView LeftBarButton;
        public bool ShowTopBar;
        public bool ShowBottomBar;
        public bool ShowBackButton;
        public int LeftBarButtonIcon = -1;
        public bool ShowProfile;

        /// <summary>
        /// The typeface used for the close icons. The question and delivery tax popups apply it
        /// before setting FontAwesome.FATimes as the text, so it must be set before either popup is
        /// first shown.
        /// </summary>
        public Android.Graphics.Typeface FontAwesomeFont { get; set; }

        public LinearLayout scanButton;
        public LinearLayout qrButton;
        private bool _goToTimeSelection = true;
        TextView profileName, profileDescription;

        /// <summary>
        /// Shows the delivery tax popup. Like the other popups, it looks up its views and wires its
        /// handlers only while DeliveryTaxPopup is still null.
        /// </summary>
        public void ShowDeliveryTaxPopup(decimal munTax, decimal stateTax)
        {
            HideSoftKeyboard();
            if (DeliveryTaxPopup == null)
            {
                DeliveryTaxPopup = FindViewById<RelativeLayout>(Resource.Id.deliveryTaxPopup);
                CloseDeliveryTaxPopup = FindViewById<TextView>(Resource.Id.closeDeliveryTaxPopup);
                DeliveryTaxOkButton = FindViewById<Button>(Resource.Id.deliveryTaxOkButton);
                DeliveryTaxViewButton = FindViewById<Button>(Resource.Id.deliveryTaxViewButton);

                CloseDeliveryTaxPopup.Click += delegate
                {
                    HideDeliveryTaxPopup();
                };
                 
                CloseDeliveryTaxPopup.Typeface = FontAwesomeFont;
                CloseDeliveryTaxPopup.Text = FontAwesome.FATimes;

                // Unlike the question popup, a tap on the root doesn't dismiss this popup. Only
                // the close icon, the OK button or the view button close it.
                DeliveryTaxPopup.Click += delegate
                {
                    return;
                };

                DeliveryTaxOkButton.Click += delegate
                {
                    HideDeliveryTaxPopup();
                };

                DeliveryTaxViewButton.Click += delegate
                {
                    // The popup starts sliding down before the link opens, so it is already on its
                    // way out when the user comes back.
                    HideDeliveryTaxPopup();
                    // DeliveryTaxUrl is read at tap time, so a refreshed CurrentState value is
                    // used. The ActionView intent hands the URI to whichever app handles it.
                    Android.Net.Uri uri = Android.Net.Uri.Parse(Helper._fenvolixService.CurrentState.DeliveryTaxUrl);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    this.StartActivity(intent);
                };

            }
            
            ObjectAnimator slideUp = ObjectAnimator.OfFloat(DeliveryTaxPopup, "y", MainApplication.ScreenHeight, 0);
            slideUp.SetDuration(200);
            slideUp.Start();
            DeliveryTaxPopup.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Slides the delivery tax popup down and sets it to Gone at the end. The animator isn't
        /// stored, so a show during this slide doesn't cancel it.
        /// </summary>
        private void HideDeliveryTaxPopup()
        {
            // Moves focus from the popup back to the main content before it animates away.
            ContentView.RequestFocusFromTouch();
            ObjectAnimator slideDown = ObjectAnimator.OfFloat(DeliveryTaxPopup, "y", 0, MainApplication.ScreenHeight);
            slideDown.SetDuration(200);
            slideDown.AnimationEnd += delegate
            {
                DeliveryTaxPopup.Visibility = ViewStates.Gone;
            };
            slideDown.Start();
        }
        
        #region FullPagePopup
        /// <summary>
        /// Views of the full-page popup. _fullPageAction holds the action for FullPageActionButton.
        /// </summary>
        RelativeLayout FullPagePopup;
        CustomImageViewAsync FullPagePopupImage;
        TextView FullPagePopupTitle;
        ScrollView FullPageScrollView;
        WebView FullPageWebView;
        TextView FullPagePopupDescription;
        TextView FullPagePopupBody;
        TextView FullPagePopupClose;
        Button FullPageActionButton;

        Action _fullPageAction;

        #endregion

        #region AddFriendPopup
            /// <summary>
            /// Views of the add-friend popup. _addFriendCallback holds the action to run on submit.
            /// </summary>
            RelativeLayout FriendPopup;
            TextView CloseFriendPopup;
            TextView scanFriendCode;
            EditText friendCodeText;
            Button FriendSubmitButton;
            LinearLayout friendWhiteBackground;

            Action _addFriendCallback;
        #endregion

        /// <summary>
        /// Public, so pages can reach the pull-to-refresh control. EnableRefreshControl above is
        /// its companion flag.
        /// </summary>
        public SwipeRefreshLayout Refresher;
        RelativeLayout CartView;
        RelativeLayout CartViewWhiteBackground;
        RecyclerView CartItemsContainer;
        Button ContinueShoppingButton;
        Button CheckoutButton;
        Button ClearCartButton;
        TextView CartServiceLabel;
        TextView CartStoreName;
        TextView CartTotalLabel;
        TextView CartAmountLabel;
        TextView CartAdditionalItemsOrderLabel;
        RecyclerView.LayoutManager CartItemsRecyclerLayoutManager;
        /// <summary>
        /// The cart list uses the RecyclerView layout manager and adapter declared here.
        /// </summary>
        CartItemsAdapter CartItemsAdapter;

        #region AddItemPopup
        /// <summary>
        /// The pickup and delivery toggles for the add-item popup.
        /// </summary>
        RelativeLayout AddItemPopup;
        LinearLayout CartServicePicker;
        TextView CartPickupBtn;
        TextView CartDeliveryBtn;
        #endregion

        /// <summary>
        /// Delivery tax popup
        /// </summary>
        RelativeLayout DeliveryTaxPopup;
        /// <summary>
        /// The delivery tax views, assigned the first time ShowDeliveryTaxPopup runs.
        /// </summary>
        TextView CloseDeliveryTaxPopup;
        Button DeliveryTaxOkButton;
        Button DeliveryTaxViewButton;
        RelativeLayout FullpagePopupImageOpacity;
        bool touched;
        bool editingText;
        bool _useAltPrice;
        TextView amountLbl;
        TextView priceLbl;
        bool isbarHidden;
        #region ChangeServicePopup
        /// <summary>
        /// Views of the change-service confirmation. _toType holds an OrderType value.
        /// </summary>
        RelativeLayout ChangeServicePopup;
        LinearLayout ChangeServiceWhiteBackgroundPopup;
        TextView CloseChangeServiceView;
        Button ConfirmChangeServiceButton;
        Button CloseChangeServiceButton;

        OrderType _toType;
        #endregion

        bool Clicked;
        TextView favButton;
        TextView wishListButton;
        TextView popupBrand;
        TextView popupName;
        TextView popupDesc;
        TextView popupPrice;
        TextView unitBtn, poundBtn;

        /// <summary>
        /// Views of the full-page image popup. fullImageButtonAction holds the action for
        /// FullImageButton.
        /// </summary>
        RelativeLayout FullPageImagePopup;
        CustomImageViewAsync FullImageBlur, FullImageMain;
        Button FullImageButton;
        Action fullImageButtonAction;

        /// <summary>
        /// Views of the phone entry popup.
        /// </summary>
        TextView ClosePhoneView;
        RelativeLayout PhoneView;
        EditText PhoneEditText;
        Button PhoneSubmitButton;
        TextView ResendPhoneCode;

        /// <summary>
        /// Views of the coupon entry popup.
        /// </summary>
        TextView CloseCouponView;
        RelativeLayout CouponView;
        EditText CouponEditText;
        Button CouponSubmitButton;


        /// <summary>
        /// Views of the loyalty popup, with a container for its reward options.
        /// </summary>
        TextView CloseLoyaltyView;
        RelativeLayout LoyaltyView;
        LinearLayout RewardsOptionsLayout;

        /// <summary>
        /// Views of the donation popup, with a container for its options and an edit field for the
        /// amount.
        /// </summary>
        EditText DonationEditText;
        Button SubmitDonationButton;
        TextView CloseDonationView;
        RelativeLayout DonationView;
        LinearLayout DonationOptionsLayout;
        TextView DonationDescription;
    }
}
