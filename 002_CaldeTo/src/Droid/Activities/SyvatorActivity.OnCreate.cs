/*
 * Sets up the screen chrome for this activity: the top and bottom bars, the flyout menu, the cart
 * sheet, the full-page popup and the add-item sheet. It inflates one layout, looks up these views
 * into fields that other parts of the class use, and attaches handlers that either start another
 * activity or call methods such as ShowCart, HandleCheckout, HideCart and HideAddPopup. Settings
 * such as ShowTopBar, ShowBottomBar, ShowBackButton, ShowProfile, LeftBarButtonIcon and
 * BarTitleResource are read once here to set visibility and content. Global state in Helper is
 * read and changed directly: the signed-in profile, the API URL, the final order, the cart list
 * and the last selected menu item.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using static CaldeTo.Core.Client.Models.MenuItem;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.Shared;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Views;
using FFImageLoading.Work;
using FlyOutMenu;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Base setup runs first, and SetContentView must come before every FindViewById below,
            // because lookups return null until the layout is inflated.
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SyvatorActivity);

            var moreInfoBtn = FindViewById<TextView>(Resource.Id.moreInfoBtn);
            // This is a plain assignment, not a bitwise OR, so any other paint flags on the view
            // are replaced by the underline flag alone.
            moreInfoBtn.PaintFlags = PaintFlags.UnderlineText;
            moreInfoBtn.Click += (sender, e) =>
            {
                // Opens the content_uri string resource in whatever app handles ACTION_VIEW for
                // that URI.
                var uri = Android.Net.Uri.Parse(this.Resources.GetString(Resource.String.content_uri));
                var intent = new Intent(Intent.ActionView, uri);
                this.StartActivity(intent);
            };

            ContentView = FindViewById<FrameLayout>(Resource.Id.contentView);
            // An empty Click handler still makes the view clickable, so taps on it are consumed
            // here and do not fall through to views underneath. The same empty-handler pattern is
            // used for the overlays, bars and cart panel below.
            ContentView.Click += (sender, e) =>
            {

            };

            var nonProfileOverlay = FindViewById<RelativeLayout>(Resource.Id.nonProfileLayout);
            nonProfileOverlay.Click += (sender, e) =>
            {

            };

            ProgressBar = FindViewById<RelativeLayout>(Resource.Id.progressBar);
            ProgressBar.Click += (sender, e) =>
            {

            };

            Refresher = FindViewById<SwipeRefreshLayout>(Resource.Id.refresher);
            // EnableRefreshControl decides whether pull-to-refresh is available. It is read once
            // at creation.
            Refresher.Enabled = EnableRefreshControl;

            menu = FindViewById<FlyOutContainer>(Resource.Id.flyout);
            var menuButton = this.FindViewById(Resource.Id.btnMenu);
            // Each tap flips the flyout's animated open state, so the same button both opens and
            // closes the menu.
            menuButton.Click += delegate { menu.AnimatedOpened = !menu.AnimatedOpened; };

            profileName = FindViewById<TextView>(Resource.Id.profileName);
            profileDescription = FindViewById<TextView>(Resource.Id.profileDescription);
            var profileAvatar = FindViewById<CustomImageViewAsync>(Resource.Id.profileAvatar);

            // The avatar is loaded only when the profile has a non-empty Avatar string; otherwise
            // the view keeps its layout default. This line sits outside any try, so it needs
            // CurrentState.Profile to be non-null.
            if (!string.IsNullOrEmpty(Helper._fenvolixService.CurrentState.Profile.Avatar))
            {
                // The URI is also stored on the custom view. The image itself is fetched by
                // FFImageLoading and cropped to a circle before display.
                profileAvatar.DataLocationUri = Helper._fenvolixService.CurrentState.Profile.Avatar;
                ImageService.Instance.LoadUrl(Helper._fenvolixService.CurrentState.Profile.Avatar)
                    .Transform(new CircleTransformation())
                    .Into(profileAvatar);
            }

            // Both the profile name and the avatar open ProfileActivity, so either one works as
            // the profile link.
            profileName.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(ProfileActivity));
                this.StartActivity(intent);
            };

            profileAvatar.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(ProfileActivity));
                this.StartActivity(intent);
            };

            // The icon font is loaded once and reused for every glyph label below (version text,
            // close, trash, heart, bookmark, plus and minus). It must be assigned before those
            // labels read it.
            FontAwesomeFont = Typeface.CreateFromAsset(Application.Assets, "FontAwesome.otf");

            var version = Version.Plugin.CrossVersion.Current.Version;
            var appversion = FindViewById<TextView>(Resource.Id.appversion);
            appversion.Typeface = FontAwesomeFont;
            appversion.Text = this.Resources.GetString(Resource.String.lang_app_version) + " " + version.Split('.')[0] + "." + version.Split('.')[1] + "." + version.Split('.')[2] + "." + version.Split('.')[3];

            try
            {
                // Exceptions here are swallowed by the empty catch, for example when the profile
                // or its Roles is null. In that case the API URL label stays in its layout state
                // and the rest of OnCreate continues.
                if (Helper._fenvolixService.IsAuthenticated)
                {
                    // Roles holds role names as strings, so the check compares against the enum
                    // member's name.
                    if (Helper._fenvolixService.CurrentState.Profile.Roles.Contains(UserRole.SuperAdmin.ToString()))
                    {
                        var urlLbl = FindViewById<TextView>(Resource.Id.apiUrlLabel);
                        urlLbl.Text = Core.Helpers.Helper.ApiUrl;
                        urlLbl.Visibility = ViewStates.Visible;

                        // Tapping the label lets a SuperAdmin change the API base URL, then
                        // restarts the app.
                        urlLbl.Click += async (semder, e) =>
                        {
                            var config = new PromptConfig()
                                            .SetTitle("Enter API Url")
                                            .SetText(Core.Helpers.Helper.ApiUrl)
                                            .SetCancelText("Default URL");

                            // Ok is true when the user confirms. The cancel button is labelled
                            // "Default URL", so cancelling does not leave the URL unchanged; it
                            // takes the else branch below.
                            PromptResult addResult = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(config);

                            if (addResult.Ok)
                            {
                                // Surrounding whitespace is trimmed from the typed value, and the
                                // label is refreshed to the new URL.
                                Core.Helpers.Helper.ApiUrl = addResult.Text.Trim();
                                urlLbl.Text = Core.Helpers.Helper.ApiUrl;
                            }
                            else
                            {
                                // Cancelling resets ApiUrl to the built-in default and refreshes
                                // the label.
                                Core.Helpers.Helper.ApiUrl = "https://api.grocery-app.example/apps/";
                                urlLbl.Text = Core.Helpers.Helper.ApiUrl;
                            }

                            // Restart sequence: SplashActivity is scheduled through AlarmManager,
                            // then the process ends, so startup runs again from the splash screen
                            // after the URL change.
                            var intent = new Intent(this, typeof(SplashActivity));
                            int requestCode = 123456;
                            // CancelCurrent replaces any pending intent already registered with
                            // this request code, so repeated taps do not stack launches.
                            var pendingIntent = PendingIntent.GetActivity(this, requestCode, intent, PendingIntentFlags.CancelCurrent);

                            var mgr = (AlarmManager)GetSystemService(AlarmService);
                            // The alarm uses wall-clock RTC time and fires 100 ms from now.
                            // Exit(0) stops the process right after scheduling, and the alarm then
                            // relaunches the app.
                            mgr.Set(AlarmType.Rtc, DateTimeOffset.Now.ToUnixTimeMilliseconds() + 100, pendingIntent);
                            Java.Lang.Runtime.GetRuntime().Exit(0);
                        };
                    }
                }
            }
            catch (Exception) { }

            // UpdateRequired is read right after this call to decide whether the update prompt
            // appears.
            General.CheckForUpdate();

            if (Core.Helpers.Helper.UpdateRequired)
            {
                // When an update is required, the version label turns red and gets a
                // warning-triangle glyph in front of it. The glyph renders because the label
                // already uses the icon font set above.
                appversion.SetTextColor(this.Resources.GetColor(Resource.Color.red));
                appversion.Text = FontAwesome.FAExclamationTriangle + appversion.Text;

                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);

                TextView title = new TextView(this);
                title.SetTypeface(title.Typeface, TypefaceStyle.Bold);
                title.SetTextSize(ComplexUnitType.Sp, 18.0f);
                title.SetPadding(10, 10, 10, 10);
                title.Text = this.Resources.GetString(Resource.String.new_version_posted);

                alertDialog.SetCustomTitle(title);
                // The item order fixes the meaning of each choice: index 0 is cancel and index 1
                // opens the store page. Index 0 has no case, so choosing it only closes the
                // dialog.
                alertDialog.SetItems(new String[] { this.Resources.GetString(Resource.String.cancel), this.Resources.GetString(Resource.String.lang_message_update_app_nav) }, async (sender, e) =>
                {
                    switch (e.Which)
                    {

                        case 1:
                            // The store link comes from CurrentState.AndroidAppUrl and is opened
                            // with ACTION_VIEW.
                            var uri = Android.Net.Uri.Parse(Core.Helpers.Helper._fenvolixService.CurrentState.AndroidAppUrl);
                            var intent = new Intent(Intent.ActionView, uri);
                            this.StartActivity(intent);
                            break;
                    }
                });

                alertDialog.Create().Show();
            }

            // Profile
            var profileButton = FindViewById<LinearLayout>(Resource.Id.profheader);
            profileButton.Click += (sender, e) =>
            {
                // Each flyout entry closes the menu before navigating, so the menu is closed when
                // the user comes back to this screen.
                menu.AnimatedOpened = false;
                var intent = new Intent(this, typeof(ProfileActivity));
                this.StartActivity(intent);
            };

            var paymentMethodButton = FindViewById<LinearLayout>(Resource.Id.profpayment);
            paymentMethodButton.Click += (sender, e) =>
            {
                menu.AnimatedOpened = false;
                var intent = new Intent(this, typeof(PaymentMethodsActivity));
                this.StartActivity(intent);
            };

            var locationButton = FindViewById<LinearLayout>(Resource.Id.proflocations);
            locationButton.Click += (sender, e) =>
            {
                menu.AnimatedOpened = false;
                var intent = new Intent(this, typeof(LocationsActivity));
                this.StartActivity(intent);
            };

            var contactButton = FindViewById<LinearLayout>(Resource.Id.profcontact);
            contactButton.Click += (sender, e) =>
            {
                menu.AnimatedOpened = false;
                var intent = new Intent(this, typeof(ContactActivity));
                this.StartActivity(intent);
            };

            var editProfile = FindViewById<LinearLayout>(Resource.Id.editProfile);
            editProfile.Click += (sender, e) =>
            {
                menu.AnimatedOpened = false;
                var intent = new Intent(this, typeof(EditProfileActivity));
                this.StartActivity(intent);
            };


            var profsignout = FindViewById<LinearLayout>(Resource.Id.profsignout);
            profsignout.Click += (sender, e) =>
            {
                menu.AnimatedOpened = false;
                // Signing out asks for confirmation first, using a custom bold title view in the
                // same style as the update dialog.
                AlertDialog.Builder alertDialog = new AlertDialog.Builder(this);

                TextView title = new TextView(this);
                title.SetTypeface(title.Typeface, TypefaceStyle.Bold);
                title.SetTextSize(ComplexUnitType.Sp, 18.0f);
                title.SetPadding(10, 10, 10, 10);
                title.Text = this.Resources.GetString(Resource.String.are_you_sure_you_want_to_logout);

                alertDialog.SetCustomTitle(title);
                // Choosing "no" (index 1) has no case in the switch, so it only dismisses the
                // dialog.
                alertDialog.SetItems(new String[] { this.Resources.GetString(Resource.String.yes_item_remove), this.Resources.GetString(Resource.String.no_item_remove) }, (sender2, e2) =>
                {
                    switch (e2.Which)
                    {

                        // Item 0 ("yes") runs the logout branch, so the item order in the
                        // array above decides what each choice does. Logout clears the global cart
                        // and count before signing out, then clears the back stack to reach login.
                        case 0:
                            Helper.globalCartItemsList = new System.Collections.ObjectModel.ObservableCollection<OrderItemModel>();
                            Helper.ItemsInCart = Decimal.Zero;
                            Helper._fenvolixService.Logout();

                            var intent3 = new Intent(this, typeof(LoginActivity));
                            // ClearTop plus SingleTop reuses an existing LoginActivity in the task
                            // and finishes everything above it. Finish also removes this screen,
                            // so Back cannot return to a signed-out page.
                            intent3.AddFlags(ActivityFlags.ClearTop);
                            intent3.AddFlags(ActivityFlags.SingleTop);
                            this.StartActivity(intent3);
                            Finish();
                            break;
                    }
                });

                Dialog dialog = alertDialog.Create();
                dialog.Show();
            };

            // Profile
            nonProfileLayout = FindViewById<LinearLayout>(Resource.Id.nonProdileLayout);
            profileLayout = FindViewById<LinearLayout>(Resource.Id.profileLayout);
            // ShowProfile picks exactly one of the two header layouts: the profile layout when
            // true, the non-profile layout otherwise.
            profileLayout.Visibility = ShowProfile ? ViewStates.Visible : ViewStates.Gone;
            nonProfileLayout.Visibility = !ShowProfile ? ViewStates.Visible : ViewStates.Gone;

            topBar = FindViewById<FrameLayout>(Resource.Id.topBar);
            bottomBar = FindViewById<FrameLayout>(Resource.Id.bottomBar);
            topBar.Click += (sender, e) => { };
            bottomBar.Click += (sender, e) => { };
            syvatorButton = FindViewById<LinearLayout>(Resource.Id.syvatorButton);

            // The bars are shown or removed from layout according to ShowTopBar and ShowBottomBar.
            // Their empty Click handlers above stop taps from reaching content beneath them.
            topBar.Visibility = ShowTopBar ? ViewStates.Visible : ViewStates.Gone;
            bottomBar.Visibility = ShowBottomBar ? ViewStates.Visible : ViewStates.Gone;
            // The syvator button always shares the bottom bar's visibility, so hiding the bar also
            // hides the button.
            syvatorButton.Visibility = bottomBar.Visibility;

            // Each BringToFront call moves a view to the top of its parent's drawing order. The
            // last call wins, so the syvator button ends up drawn above the bottom bar.
            topBar.BringToFront();
            bottomBar.BringToFront();
            syvatorButton.BringToFront();

            SyvatorButtonLayout = FindViewById<RelativeLayout>(Resource.Id.econolayout);
            // Tapping the opened layout itself hides it again.
            SyvatorButtonLayout.Click += (sender, e) =>
            {
                SyvatorButtonLayout.Visibility = ViewStates.Gone;
            };

            syvatorButton.Click += (sender, e) =>
            {
                // The syvator button toggles the layout between Gone and Visible.
                if (SyvatorButtonLayout.Visibility == ViewStates.Gone)
                {
                    SyvatorButtonLayout.Visibility = ViewStates.Visible;
                }
                else
                {
                    SyvatorButtonLayout.Visibility = ViewStates.Gone;
                }
            };

            scanButton = FindViewById<LinearLayout>(Resource.Id.scanButton);
            qrButton = FindViewById<LinearLayout>(Resource.Id.qrPayaButton);

            // The product scanner and the QR scanner are awaited inside async event handlers. The
            // QR flow is reachable from both qrButton and qrButton2.
            scanButton.Click += async (sender, e) =>
            {
                await ShowProductScanner();
            };

            qrButton.Click += async (sender, e) =>
            {
                await ShowQrScanner();
            };

            BackButton = FindViewById(Resource.Id.backButton);
            BackButton.Click += (sender, e) =>
            {
                HandleBackButton();
            };
            // Invisible, unlike Gone, keeps the button's space in the bar, so the rest of the bar
            // does not shift when there is no back button.
            BackButton.Visibility = ShowBackButton ? ViewStates.Visible : ViewStates.Invisible;

            CartBadge = FindViewById<TextView>(Resource.Id.cartBadge);
            CartButton = FindViewById(Resource.Id.cartButton);
            CartAmount = FindViewById<TextView>(Resource.Id.cartAmount);
            CartButton.Click += async (sender, e) =>
            {
                // A tap opens the cart only while the cart button is visible.
                if (CartButton.Visibility == ViewStates.Visible)
                {
                    await ShowCart();
                }
            };

            LeftBarButton = FindViewById<CustomImageView>(Resource.Id.leftBarButton);
            // -1 is the sentinel for "no left icon". In that case the button is made Invisible
            // rather than Gone, so it keeps its space.
            if (LeftBarButtonIcon != -1)
            {
                LeftBarButton.Visibility = ViewStates.Visible;
                LeftBarButton.SetImageResource(LeftBarButtonIcon);
            }
            else
            {
                LeftBarButton.Visibility = ViewStates.Invisible;
            }
            LeftBarButton.Click += (sender, e) =>
            {
                if (LeftBarButton.Visibility == ViewStates.Visible)
                {
                    // The action runs only when the button is visible, and the null-conditional
                    // call skips it when no LeftBarButtonClick delegate is set.
                    LeftBarButtonClick?.Invoke();
                }
            };

            profileName = FindViewById<TextView>(Resource.Id.profileName);
            profileDescription = FindViewById<TextView>(Resource.Id.profileDescription);

            bartitle = FindViewById<TextView>(Resource.Id.barTitle);
            // -1 means there is no title resource, so the plain BarTitleString is shown instead.
            if (BarTitleResource != -1)
            {
                bartitle.Text = this.Resources.GetString(BarTitleResource);
            }
            else
            {
                bartitle.Text = BarTitleString;
            }

            var homeButton = FindViewById<CustomImageView>(Resource.Id.homeButton);
            var qrButton2 = FindViewById<CustomImageView>(Resource.Id.qrPayaButton2);
            var notifyButton = FindViewById<CustomImageView>(Resource.Id.notifyButton);

            homeButton.Click += (sender, e) =>
            {
                // Home does nothing when this screen is already StartActivity. Otherwise ClearTop
                // finishes any activities above an existing StartActivity in the task, and this
                // screen finishes as well.
                if (GetType() != typeof(StartActivity))
                {
                    Intent intent = new Intent(this, typeof(StartActivity));
                    intent.AddFlags(ActivityFlags.ClearTop);
                    this.StartActivity(intent);
                    this.Finish();
                }
            };

            qrButton2.Click += async (sender, e) =>
            {
                await ShowQrScanner();
            };

            notifyButton.Click += (sender, e) =>
            {
                // Notifications follow the same pattern but without ClearTop: it starts
                // NotificationActivity and finishes this screen only.
                if (GetType() != typeof(NotificationActivity))
                {
                    Intent intent = new Intent(this, typeof(NotificationActivity));
                    this.StartActivity(intent);
                    this.Finish();
                }
            };

            // Cart
            HandleCartBadge();

            FullPagePopup = FindViewById<RelativeLayout>(Resource.Id.fullPagePopup);
            FullpagePopupImageOpacity = FindViewById<RelativeLayout>(Resource.Id.fullpagePopupImageOpacity);
            FullPagePopupImage = FindViewById<CustomImageViewAsync>(Resource.Id.fullpagePopupImage);
            FullPagePopupTitle = FindViewById<TextView>(Resource.Id.fullpagePopupTitle);
            FullPageScrollView = FindViewById<ScrollView>(Resource.Id.nestedScrollView);
            FullPageWebView = FindViewById<Android.Webkit.WebView>(Resource.Id.nestedWebView);
            FullPagePopupDescription = FindViewById<TextView>(Resource.Id.fullpagePopupDescription);
            FullPagePopupBody = FindViewById<TextView>(Resource.Id.fullpagePopupBody);
            FullPagePopupClose = FindViewById<TextView>(Resource.Id.fullpagePopupClose);
            FullPageActionButton = FindViewById<Button>(Resource.Id.fullpagePopupAction);

            // _fullPageAction is assigned elsewhere. While it is null, the action button does
            // nothing.
            FullPageActionButton.Click += (sender, e) =>
            {
                _fullPageAction?.Invoke();
            };

            // The popup root is clickable with an empty handler, so taps on its background do not
            // reach the page behind it. Only the close label dismisses it.
            FullPagePopup.Clickable = true;
            FullPagePopup.Click += (sender, e) => { };
            FullPagePopupClose.Typeface = FontAwesomeFont;
            FullPagePopupClose.Text = FontAwesome.FATimes;
            FullPagePopupClose.Click += (sender, e) =>
            {
                HideFullPagePopup();
            };
            var fullPagePopupWebLayout = FindViewById<RelativeLayout>(Resource.Id.fullpagePopupWebLayout);
            // The web layout and the image are both sized to 65% of the screen width, truncated to
            // an int. For example, a 1080-pixel-wide screen gives (int)702.0 = 702.
            fullPagePopupWebLayout.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.65);
            FullPagePopupImage.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.65);

            // Cart
            CartView = FindViewById<RelativeLayout>(Resource.Id.cartView);
            CartViewWhiteBackground = FindViewById<RelativeLayout>(Resource.Id.cartViewWhiteBackground);
            CartItemsContainer = FindViewById<RecyclerView>(Resource.Id.cartItemsContainer);
            ContinueShoppingButton = FindViewById<Button>(Resource.Id.continueShoppingButton);
            CheckoutButton = FindViewById<Button>(Resource.Id.checkoutButton);
            ClearCartButton = FindViewById<Button>(Resource.Id.clearButton);
            ClearCartButton.Typeface = FontAwesomeFont;
            ClearCartButton.Text = FontAwesome.FATrash;
            // The cart list gets its adapter and a vertical, non-reversed LinearLayoutManager.
            // Both are kept in fields so other methods can reach them.
            this.CartItemsAdapter = new CartItemsAdapter(this);
            CartItemsContainer.SetAdapter(this.CartItemsAdapter);
            CartItemsRecyclerLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            CartItemsContainer.SetLayoutManager(CartItemsRecyclerLayoutManager);
            CartServiceLabel = FindViewById<TextView>(Resource.Id.cartServiceLabel);
            CartServicePicker = FindViewById<LinearLayout>(Resource.Id.cartServicePicker);
            CartPickupBtn = FindViewById<TextView>(Resource.Id.cartPickupBtn);
            CartDeliveryBtn = FindViewById<TextView>(Resource.Id.cartDeliveryBtn);
            CartPickupBtn.Click += (sender, e) =>
            {
                if (Core.Helpers.Helper.finalOrder.Type == OrderType.DeliDelivery && Core.Helpers.Helper.finalOrder.Type == OrderType.Delivery)
                {
                    return;
                }

                // The service switch is ignored while the picker is Invisible, so the user cannot
                // change order type when the picker is hidden.
                if (CartServicePicker.Visibility == ViewStates.Invisible)
                {
                    return;
                }

                // The target is the opposite of the current order type: Pickup becomes Delivery,
                // and any other type becomes Pickup (for example DeliPickup becomes Pickup). The
                // change itself is left to ShowChangePopup.
                ShowChangePopup(Core.Helpers.Helper.finalOrder.Type == OrderType.Pickup ? OrderType.Delivery : OrderType.Pickup);
            };
            CartDeliveryBtn.Click += (sender, e) =>
            {
                if (Core.Helpers.Helper.finalOrder.Type == OrderType.DeliPickup && Core.Helpers.Helper.finalOrder.Type == OrderType.Pickup)
                {
                    return;
                }

                if (CartServicePicker.Visibility == ViewStates.Invisible)
                {
                    return;
                }

                // The target here is computed with the same expression as the pickup button, so
                // both buttons request the same switch for a given current type.
                ShowChangePopup(Core.Helpers.Helper.finalOrder.Type == OrderType.Pickup ? OrderType.Delivery : OrderType.Pickup);
            };
            CartStoreName = FindViewById<TextView>(Resource.Id.cartStoreName);
            CartTotalLabel = FindViewById<TextView>(Resource.Id.cartTotalLabel);
            CartAmountLabel = FindViewById<TextView>(Resource.Id.cartAmountLbl);
            CartAdditionalItemsOrderLabel = FindViewById<TextView>(Resource.Id.cartAdditionalItemOrder);

            var cartViewWhiteBackgroundLayoutParam = (RelativeLayout.LayoutParams)CartViewWhiteBackground.LayoutParameters;
            // The white cart panel starts one third of the way down the screen, using integer
            // division. For example, a screen height of 1920 gives a 640-pixel top margin; the
            // part above shows the backdrop.
            cartViewWhiteBackgroundLayoutParam.SetMargins(0, MainApplication.ScreenHeight / 3, 0, 0);
            CartViewWhiteBackground.LayoutParameters = cartViewWhiteBackgroundLayoutParam;

            // Tapping the backdrop closes the cart. The white panel's empty handler absorbs taps
            // on the panel itself, so they do not reach CartView and close the sheet.
            CartView.Click += (sender, e) =>
            {
                HideCart();
            };
            CartViewWhiteBackground.Click += (sender, e) =>
            {
            };

            CheckoutButton.Click += async (sender, e) =>
            {
                await HandleCheckout();
            };

            ClearCartButton.Click += (sender, e) =>
            {
                HandleClearCart();
            };

            // Continue shopping needs connectivity. It hides the cart, shows loading, preloads
            // data for the selected business, then opens the matching browse screen.
            ContinueShoppingButton.Click += async (sender, e) =>
            {
                if (!Core.Helpers.Helper.HasInternetConnectivity)
                {
                    Toast(Resource.String.error_no_internet_connection, ToastType.Error);
                    return;
                }

                HideCart();
                StartLoading();

                // Deli order types (DeliDelivery and DeliPickup) go to the deli menu, and every
                // other type goes to the dynamic departments. In both branches loading stops after
                // the await and before navigation.
                if (Core.Helpers.Helper.finalOrder.Type == OrderType.DeliDelivery || Core.Helpers.Helper.finalOrder.Type == OrderType.DeliPickup)
                {
                    var request = await DataServices.LoadDeliMenu(Core.Helpers.Helper.LastSelectedBusiness.Id);

                    StopLoading();

                    var intent = new Intent(this, typeof(DeliMenuViewActivityV2));
                    this.StartActivity(intent);
                }
                else
                {
                    var request = await DataServices.LoadBusinessDynamicDepartments(Core.Helpers.Helper.LastSelectedBusiness.Id);

                    StopLoading();

                    var intent = new Intent(this, typeof(DynamicDepartmentsActivity));
                    this.StartActivity(intent);
                }
            };

            // Add Item
            try
            {
                // The add-item setup runs in order inside one try. An exception at any step skips
                // all remaining wiring, and _addSheetWired then stays false; one example is a null
                // LastSelectedMenuItem at the amount label setup.
                AddItemPopup = FindViewById<RelativeLayout>(Resource.Id.additemLayout);
                // The popup is sized to the full screen height, and tapping its backdrop hides it.
                AddItemPopup.LayoutParameters.Height = MainApplication.ScreenHeight;

                AddItemPopup.Click += (sender, e) =>
                {
                    HideAddPopup();
                };

                favButton = FindViewById<TextView>(Resource.Id.favButton);
                wishListButton = FindViewById<TextView>(Resource.Id.wishListButton);
                var popupCloseBtn = FindViewById<TextView>(Resource.Id.popupCloseBtn);
                priceLbl = FindViewById<TextView>(Resource.Id.priceLbl);

                favButton.Typeface = FontAwesomeFont;
                wishListButton.Typeface = FontAwesomeFont;
                popupCloseBtn.Typeface = FontAwesomeFont;

                favButton.Text = FontAwesome.FAHeart;
                wishListButton.Text = FontAwesome.FABookmark;
                popupCloseBtn.Text = FontAwesome.FATimes;

                favButton.Click += (sender, e) =>
                {
                    if (!Helper.HasInternetConnectivity)
                    {
                        Toast(Resource.String.error_no_internet_connection, ToastType.Error);
                        return;
                    }

                    // The favourite flag and heart colour change at once, before the server
                    // replies. The reply handler below reverses both if the server rejects the
                    // change.
                    Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite = !Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite;

                    if (Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite)
                    {
                        favButton.SetTextColor(Color.Red);
                    }
                    else
                    {
                        favButton.SetTextColor(Color.Black);
                    }

                    // This runs on the UI thread, so the colour changes and toasts below may touch
                    // the views; the request itself is awaited without blocking it.
                    RunOnUiThread(async () =>
                    {
                        try
                        {
                            // The change counts as successful only when the HTTP status is a
                            // success and the response has an empty Error. A non-empty Error on a
                            // success status, or a failing status, triggers the rollback.
                            var favoriteRequest = await Helper._fenvolixService.SendAsync<UpdateFavoriteRequest>(new UpdateFavoriteRequest(Core.Helpers.Helper.LastSelectedMenuItem.Id));

                            if (favoriteRequest.IsSuccessStatusCode)
                            {
                                if (!string.IsNullOrEmpty(favoriteRequest.DeserializedResponse.Error))
                                {
                                    // At this point the flag still holds the new value, so the
                                    // colour is picked from its inverse and then the flag is
                                    // flipped back. For example, a false-to-true toggle (red) that
                                    // fails sets black, then sets IsFavorite back to false.
                                    if (!Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite)
                                    {
                                        favButton.SetTextColor(Color.Red);
                                    }
                                    else
                                    {
                                        favButton.SetTextColor(Color.Black);
                                    }

                                    Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite = !Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite;
                                    Toast(Resource.String.error_updating_favorite_menu_item, ToastType.Error);
                                    return;
                                }
                            }
                            else
                            {
                                if (!Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite)
                                {
                                    favButton.SetTextColor(Color.Red);
                                }
                                else
                                {
                                    favButton.SetTextColor(Color.Black);
                                }

                                Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite = !Core.Helpers.Helper.LastSelectedMenuItem.IsFavorite;
                                Toast(Resource.String.error_updating_favorite_menu_item, ToastType.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception is only reported to Crashes. The change already made
                            // locally is kept, and no toast is shown.
                            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        }
                    });
                };

                wishListButton.Click += (sender, e) =>
                {
                    if (!Helper.HasInternetConnectivity)
                    {
                        Toast(Resource.String.error_no_internet_connection, ToastType.Error);
                        return;
                    }

                    // The wishlist works like the favourite button: an immediate toggle with
                    // Goldenrod as the "on" colour, then a rollback and an error toast if the
                    // request is rejected.
                    Core.Helpers.Helper.LastSelectedMenuItem.IsWishList = !Core.Helpers.Helper.LastSelectedMenuItem.IsWishList;

                    if (Core.Helpers.Helper.LastSelectedMenuItem.IsWishList)
                    {
                        wishListButton.SetTextColor(Color.Goldenrod);
                    }
                    else
                    {
                        wishListButton.SetTextColor(Color.Black);
                    }

                    RunOnUiThread(async () =>
                    {
                        try
                        {
                            // The rollback rules are the same as for favourites: both a success
                            // status and an empty Error are needed, or the colour and flag are
                            // reversed.
                            var favoriteRequest = await Helper._fenvolixService.SendAsync<UpdateWishlistRequest>(new UpdateWishlistRequest(Core.Helpers.Helper.LastSelectedMenuItem.Id));

                            if (favoriteRequest.IsSuccessStatusCode)
                            {
                                if (!string.IsNullOrEmpty(favoriteRequest.DeserializedResponse.Error))
                                {
                                    if (!Core.Helpers.Helper.LastSelectedMenuItem.IsWishList)
                                    {
                                        wishListButton.SetTextColor(Color.Goldenrod);
                                    }
                                    else
                                    {
                                        wishListButton.SetTextColor(Color.Black);
                                    }
                                    Core.Helpers.Helper.LastSelectedMenuItem.IsWishList = !Core.Helpers.Helper.LastSelectedMenuItem.IsWishList;
                                    Toast(Resource.String.error_updating_wishlist_menu_item, ToastType.Error);
                                    return;
                                }
                            }
                            else
                            {
                                if (!Core.Helpers.Helper.LastSelectedMenuItem.IsWishList)
                                {
                                    wishListButton.SetTextColor(Color.Goldenrod);
                                }
                                else
                                {
                                    wishListButton.SetTextColor(Color.Black);
                                }
                                Core.Helpers.Helper.LastSelectedMenuItem.IsWishList = !Core.Helpers.Helper.LastSelectedMenuItem.IsWishList;
                                Toast(Resource.String.error_updating_wishlist_menu_item, ToastType.Error);
                            }
                        }
                        catch (Exception ex)
                        {
                            // As with favourites, exceptions are only reported, and the local
                            // toggle stays as it is.
                            Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        }
                    });
                };

                popupCloseBtn.Click += (sender, e) =>
                {
                    HideAddPopup();
                };

                popupBrand = FindViewById<TextView>(Resource.Id.popupbrand);
                popupName = FindViewById<TextView>(Resource.Id.popupName);
                popupDesc = FindViewById<TextView>(Resource.Id.popupDesc);
                popupPrice = FindViewById<TextView>(Resource.Id.popupPrice);
                unitBtn = FindViewById<TextView>(Resource.Id.unitBtn);
                poundBtn = FindViewById<TextView>(Resource.Id.poundBtn);
                amountLbl = FindViewById<TextView>(Resource.Id.amountLbl);

                // The starting amount is 1 for random-weight items sold per unit, and MinQuantity
                // for everything else. The "0.#####" format drops trailing zeros, so 1.50 shows as
                // "1.5".
                if (Core.Helpers.Helper.LastSelectedMenuItem.HasRandomWeight && Core.Helpers.Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit)
                {
                    amountLbl.Text = 1.ToString("0.#####");
                }
                else
                {
                    amountLbl.Text = Core.Helpers.Helper.LastSelectedMenuItem.MinQuantity.ToString("0.#####");
                }

                var removeBtn = FindViewById<TextView>(Resource.Id.MinusBtn);
                var addBtn = FindViewById<TextView>(Resource.Id.PlusBtn);

                removeBtn.Typeface = FontAwesomeFont;
                addBtn.Typeface = FontAwesomeFont;

                removeBtn.Text = FontAwesome.FAMinus;
                addBtn.Text = FontAwesome.FAPlus;

                // Clicked is shared by the minus, plus and add-to-cart buttons. While it is true,
                // taps on all three are ignored, and it is reset here each time the activity is
                // created.
                Clicked = false;
                removeBtn.Click += (sender, e) =>
                {
                    if (Clicked)
                    {
                        return;
                    }

                    Clicked = true;
                    // Only the first space-separated token of the label is parsed, so a label like
                    // "1.5 lb" reads as 1.5. Parsing uses decimal.Parse with the current culture.
                    var amountNum = decimal.Parse(amountLbl.Text.Split(' ')[0]);
                    var hitMinQuantityLimit = false;

                    // Random-weight items sold per unit, without the alternate price, step by
                    // whole units with a floor of 1. All other items step by StepAmount with a
                    // floor of MinQuantity.
                    if (Core.Helpers.Helper.LastSelectedMenuItem.HasRandomWeight && Core.Helpers.Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && !_useAltPrice)
                    {
                        amountNum -= 1;
                        hitMinQuantityLimit = amountNum < 1;
                    }
                    else
                    {
                        amountNum -= Core.Helpers.Helper.LastSelectedMenuItem.StepAmount;
                        hitMinQuantityLimit = amountNum < Core.Helpers.Helper.LastSelectedMenuItem.MinQuantity;
                    }

                    if (hitMinQuantityLimit)
                    {
                        // MinQuantity is overridden to 1 only for the clamp and the toast text,
                        // then restored. Example in unit mode with MinQuantity 0.5: going from 1
                        // to 0 is below 1, so the amount is clamped to 1 and the toast says 1.
                        var actualQuantity = Core.Helpers.Helper.LastSelectedMenuItem.MinQuantity;

                        if (Core.Helpers.Helper.LastSelectedMenuItem.HasRandomWeight && Core.Helpers.Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && !_useAltPrice)
                        {
                            Core.Helpers.Helper.LastSelectedMenuItem.MinQuantity = 1;
                        }

                        amountNum = Core.Helpers.Helper.LastSelectedMenuItem.MinQuantity;
                        Toast(string.Format(Resources.GetString(Resource.String.error_hit_minquantity_limit), Core.Helpers.Helper.LastSelectedMenuItem.MinQuantity), ToastType.Error);
                        Core.Helpers.Helper.LastSelectedMenuItem.MinQuantity = actualQuantity;
                    }

                    // In step mode, with StepAmount 0.5 and MinQuantity 1, going from 1.5 gives 1,
                    // which is allowed. Going from 1 gives 0.5, which is clamped back to 1.
                    amountLbl.Text = amountNum.ToString("0.#####");

                    // The timer's Finish handler clears Clicked, so further taps are ignored until
                    // it fires.
                    var timer = new GeneralTimer(500, 500);
                    timer.Finish += () =>
                    {
                        Clicked = false;
                        return true;
                    };
                    timer.Start();
                };

                addBtn.Click += (sender, e) =>
                {
                    if (Clicked)
                    {
                        return;
                    }

                    Clicked = true;
                    var amountNum = decimal.Parse(amountLbl.Text.Split(' ')[0]);
                    var hitMaxQuantityLimit = false;

                    if (Core.Helpers.Helper.LastSelectedMenuItem.HasRandomWeight && Core.Helpers.Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && !_useAltPrice)
                    {
                        amountNum += 1;
                        // In unit mode the maximum is floored, because a unit count cannot exceed
                        // the whole part. With MaxQuantity 5.7, going from 5 to 6 exceeds 5.
                        hitMaxQuantityLimit = amountNum > Math.Floor(Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity);
                    }
                    else
                    {
                        amountNum += Core.Helpers.Helper.LastSelectedMenuItem.StepAmount;
                        hitMaxQuantityLimit = amountNum > Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity;
                    }

                    if (hitMaxQuantityLimit)
                    {
                        var actualQuantity = Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity;

                        if (Core.Helpers.Helper.LastSelectedMenuItem.HasRandomWeight && Core.Helpers.Helper.LastSelectedMenuItem.WeightType == RandomWeightType.Unit && !_useAltPrice)
                        {
                            // As with the minimum, MaxQuantity is floored only for the clamp and
                            // the toast, then restored. So the example above clamps to 5, shows 5,
                            // and leaves MaxQuantity at 5.7.
                            Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity = Math.Floor(Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity);
                        }

                        amountNum = Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity;
                        Toast(string.Format(Resources.GetString(Resource.String.error_hit_maxquantity_limit), Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity), ToastType.Error);
                        Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity = actualQuantity;
                    }

                    amountLbl.Text = amountNum.ToString("0.#####");

                    var timer = new GeneralTimer(500, 500);
                    timer.Finish += () =>
                    {
                        Clicked = false;
                        return true;
                    };
                    timer.Start();
                };

                Button addToCartBtn = FindViewById<Button>(Resource.Id.AddToCartBtn);
                addToCartBtn.Click += (sender, e) =>
                {
                    // The add-to-cart tap uses the same Clicked guard. Every early return below
                    // clears Clicked itself, because those returns skip the timer at the end.
                    if (Clicked)
                    {
                        return;
                    }
                    Clicked = true;

                    View addToCartBtnProgressBar = this.LayoutInflater.Inflate(Resource.Layout.progress_bar_btn, null);

                    if (!Helper.HasInternetConnectivity)
                    {
                        Toast(Resource.String.error_no_internet_connection, ToastType.Error);
                        Clicked = false;
                        return;
                    }

                    try
                    {
                        // This is the requested amount, parsed from the label's first token in the
                        // same way as the stepper buttons.
                        var itemAmount = decimal.Parse(amountLbl.Text.Split(' ')[0]);

                        #region Amount checkup
                        // Check maximum quantity allowed
                        var similarItemInCart = Core.Helpers.Helper.globalCartItemsList.Where(i => i.ItemId == Core.Helpers.Helper.LastSelectedMenuItem.Id).ToList(); // Get similar item in cart
                        // Cart entries are matched by ItemId, and more than one entry can exist
                        // for the same item. The checks below stop the cart from going over
                        // MaxQuantity.
                        if (similarItemInCart != null && similarItemInCart.Count > 0)
                        {
                            var similarItemInCartFirst = similarItemInCart.FirstOrDefault();

                            // Deli menu items has weight, so the amounts need to be added up from the cart
                            // This implementation only targets deli menu items (with weight, i.e. 1 lb)
                            if (similarItemInCartFirst.HasRandomWeight)
                            {
                                var totalAmount = decimal.Zero;

                                foreach (var item in similarItemInCart)
                                {
                                    totalAmount += item.Amount;
                                }

                                // For weighted items, the amounts of all matching entries are
                                // summed. Example: with MaxQuantity 3, entries of 1.5 and 1 give a
                                // total of 2.5, so adding 1 makes 3.5 and the request is rejected.
                                if (totalAmount >= similarItemInCartFirst.MaxQuantity || totalAmount + itemAmount > similarItemInCartFirst.MaxQuantity)
                                {
                                    string maxQty = similarItemInCartFirst.HasRandomWeight ? similarItemInCartFirst.MaxQuantity.ToString() + " " + similarItemInCartFirst.WeightDescriptor : similarItemInCartFirst.MaxQuantity.ToString();
                                    Toast(string.Format(Resources.GetString(Resource.String.item_reach_maximum_limit), Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity), ToastType.Error);
                                    Clicked = false;
                                    return;
                                }
                            }
                            else
                            {
                                // For items without random weight, only the first matching entry
                                // is checked: it must not already be at the maximum.
                                if (similarItemInCartFirst.Amount >= similarItemInCartFirst.MaxQuantity)
                                {
                                    string maxQty = similarItemInCartFirst.HasRandomWeight ? similarItemInCartFirst.MaxQuantity.ToString() + " " + similarItemInCartFirst.WeightDescriptor : similarItemInCartFirst.MaxQuantity.ToString();
                                    Toast(string.Format(Resources.GetString(Resource.String.item_reach_maximum_limit), Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity), ToastType.Error);
                                    Clicked = false;
                                    return;
                                }
                            }

                            // This also rejects a non-weighted addition that would go over the
                            // maximum. For example, an entry of 4 with MaxQuantity 5 plus 2 gives
                            // 6 and is refused.
                            if (similarItemInCartFirst.Amount + itemAmount > similarItemInCartFirst.MaxQuantity && !similarItemInCartFirst.HasRandomWeight)
                            {
                                Toast(string.Format(Resources.GetString(Resource.String.item_reach_maximum_limit), Core.Helpers.Helper.LastSelectedMenuItem.MaxQuantity), ToastType.Error);
                                Clicked = false;
                                return;
                            }
                        }
                        #endregion

                        // The three option counters are reset to 0 before the extras flow or
                        // AddToCart runs, so each item starts at its first requirement, side and
                        // add-on.
                        Core.Helpers.Helper.CurReq = 0;
                        Core.Helpers.Helper.CurSide = 0;
                        Core.Helpers.Helper.CurAdd = 0;

                        // Null option lists are replaced with empty lists, so the
                        // Requirements.Count check below and later option handling never meet a
                        // null list.
                        if (Core.Helpers.Helper.LastSelectedMenuItem.Requirements == null)
                        {
                            Core.Helpers.Helper.LastSelectedMenuItem.Requirements = new System.Collections.Generic.List<OptionItem>();
                        }

                        if (Core.Helpers.Helper.LastSelectedMenuItem.Sides == null)
                        {
                            Core.Helpers.Helper.LastSelectedMenuItem.Sides = new System.Collections.Generic.List<OptionItem>();
                        }

                        if (Core.Helpers.Helper.LastSelectedMenuItem.AddOns == null)
                        {
                            Core.Helpers.Helper.LastSelectedMenuItem.AddOns = new System.Collections.Generic.List<OptionItem>();
                        }

                        // The chosen amount is stored on the shared Helper.OrderItem, so whichever
                        // path follows (the extras screen or AddToCart) can read it.
                        Core.Helpers.Helper.OrderItem.Amount = decimal.Parse(amountLbl.Text.Split(' ')[0]);

                        // Items with requirements go to ProcessExtrasActivity to pick options
                        // first. Items without requirements are added to the cart directly.
                        if (Core.Helpers.Helper.LastSelectedMenuItem.Requirements.Count > 0)
                        {
                            Intent intent = new Intent(this, typeof(ProcessExtrasActivity));
                            this.StartActivity(intent);
                        }
                        else
                        {
                            AddToCart();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported to Crashes and shown as an error toast, then
                        // execution falls through to the timer, so Clicked is still released.
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        Toast(Resource.String.error_adding_to_cart, ToastType.Error);
                    }

                    // This timer runs after both a success and a caught failure, and clears
                    // Clicked when it fires.
                    var timer = new GeneralTimer(500, 500);
                    timer.Finish += () =>
                    {
                        Clicked = false;
                        return true;
                    };
                    timer.Start();
                };
                // The flag is set only when every step in this try finished without throwing.
                _addSheetWired = true;
            }
            catch (Exception)
            {

            }
        }
    }
}
