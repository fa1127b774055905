/*
 * Handles the screen's full-page popups, barcode and QR scanning, the profile greeting and the
 * cart badge, totals and cart panel. Each scanner checks camera permission, opens a ZXing scanner
 * with a custom overlay and a preview-size selector, and sends the decoded text to a store search,
 * a cross-store search, the self-checkout service or the station service. A station result can
 * open one of the popups. OnResume refreshes the greeting, drops a coupon outside the checkout
 * screens and redraws the cart badge. The methods share state through Helper's members (cart list,
 * selected business, coupon, message queue, final order), and popups, store finder and cart slide
 * in from MainApplication.ScreenHeight to 0 with ObjectAnimator.
 */
using Acr.UserDialogs;
using AndroidX.Browser.CustomTabs;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Assets;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using FFImageLoading.Transformations;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;
using Plugin.Permissions.Abstractions;
using Plugin.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.ComponentModel;
using Android;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Microsoft.Azure.Search;
using Microsoft.Azure.Search.Models;
using Xamarin.Facebook.Applinks;
using Xamarin.Facebook.Share.Model;
using Xamarin.Facebook.Share.Widget;
using ZXing.Mobile;
using Task = System.Threading.Tasks.Task;
using Permission = Plugin.Permissions.Abstractions.Permission;
using PermissionStatus = Xamarin.Essentials.PermissionStatus;
using AndroidX.Core.App;
using AndroidX.CursorAdapter.Widget;
using AndroidX.CoordinatorLayout.Widget;
using Newtonsoft.Json;
using ParentActivity = AndroidX.AppCompat.App.AppCompatActivity;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity : BaseActivity
    {
        /// <summary>
        /// Shows a popup with a blurred copy of the image behind the sharp image and an optional
        /// action button. The button's colors and text are applied only when buttonAction is
        /// non-empty, so they may be anything when there is no action. When there is an action,
        /// both color strings go through Color.ParseColor, which throws on a string it cannot parse
        /// (it accepts forms such as "#RRGGBB" or "#AARRGGBB").
        /// </summary>
        public void ShowFullPageImagePopup(string imageUrl, string buttonColor, string buttonTextColor, string buttonText,
            string buttonAction)
        {
            // Views are looked up and handlers attached only on the first call. Later calls reuse
            // them, so the button reads fullImageButtonAction, which each call replaces.
            if (FullPageImagePopup == null)
            {
                // Storing the views in fields is what makes the null check above skip this setup
                // on the next call.
                FullPageImagePopup = FindViewById<RelativeLayout>(Resource.Id.fullpage_image_popup);
                FullImageBlur = FindViewById<CustomImageViewAsync>(Resource.Id.fullimage_blur);
                FullImageMain = FindViewById<CustomImageViewAsync>(Resource.Id.fullimage_main);
                FullImageButton = FindViewById<Button>(Resource.Id.fullpage_image_action_button);

                // The close label is a local, so only its click handler below keeps a use for it.
                TextView FullPagePopupClose = FindViewById<TextView>(Resource.Id.fullpage_image_close);
                // The text is a FontAwesome glyph, so the icon typeface must be set for it to draw
                // as a close icon and not as a stray character.
                FullPagePopupClose.Typeface = FontAwesomeFont;
                FullPagePopupClose.Text = FontAwesome.FATimes;

                // An empty handler makes the overlay consume taps, so they do not reach the screen
                // underneath.
                FullPageImagePopup.Click += (sender, e) => { };

                // The handler reads fullImageButtonAction when tapped, not when attached, so it
                // always runs the action stored by the latest call, then hides the popup.
                FullImageButton.Click += (s, e) =>
                {
                    if (fullImageButtonAction != null)
                        fullImageButtonAction();

                    HideFullPageImagePopup();
                };

                // Closing runs no action. It only slides the popup away.
                FullPagePopupClose.Click += (sender, e) => { HideFullPageImagePopup(); };
            }

            // The same URL is loaded twice: once through BlurredTransformation for the background
            // and once unchanged for the foreground.
            ImageService.Instance
                .LoadUrl(imageUrl)
                .Transform(new BlurredTransformation())
                .Into(FullImageBlur);

            ImageService.Instance
                .LoadUrl(imageUrl)
                .Into(FullImageMain);

            // buttonAction alone decides whether the button appears.
            if (!string.IsNullOrEmpty(buttonAction))
            {
                // Colors are parsed here, before the button is shown, so a bad color string throws
                // before the popup becomes visible.
                FullImageButton.SetBackgroundColor(Color.ParseColor(buttonColor));
                FullImageButton.SetTextColor(Color.ParseColor(buttonTextColor));
                FullImageButton.Text = buttonText;
                FullImageButton.Visibility = ViewStates.Visible;

                // Only "openlink?url" and "copy?text=" actions do anything. The value is whatever
                // follows the first "?url=" or "?text=". Any other action string just closes the
                // popup.
                fullImageButtonAction = () =>
                {
                    if (buttonAction.Contains("openlink?url"))
                    {
                        // Example: "openlink?url=X" split on "?url=" gives "openlink" and "X", and
                        // element 1, "X", is the address opened.
                        var url = buttonAction.Split(new[] { "?url=" }, StringSplitOptions.None)[1];

                        // The link opens in a Custom Tab from AndroidX Browser on top of this
                        // activity.
                        CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder();
                        CustomTabsIntent customTabsIntent = builder.Build();
                        customTabsIntent.LaunchUrl(this, global::Android.Net.Uri.Parse(url));
                    }
                    else if (buttonAction.Contains("copy?text="))
                    {
                        // Example: "copy?text=SAVE10" gives "SAVE10", which is the text put on the
                        // clipboard.
                        var text = buttonAction.Split(new[] { "?text=" }, StringSplitOptions.None)[1];

                        // The copied text goes on the system clipboard under the label "Source
                        // Text", and a toast confirms the copy.
                        ClipboardManager myClipboard = (ClipboardManager)GetSystemService(ClipboardService);
                        ClipData myClip = ClipData.NewPlainText("Source Text", text);
                        myClipboard.PrimaryClip = myClip;

                        Toast(Resource.String.StrCopiedCouponCode, ToastType.Info);
                    }
                };
            }
            else
            {
                // The action is cleared, so a hidden button left over from an earlier popup cannot
                // fire a stale action.
                FullImageButton.Visibility = ViewStates.Gone;
                fullImageButtonAction = null;
            }

            var displayMetrics = Resources.DisplayMetrics;
            // Slides the popup up from the bottom edge to the top over 200 ms.
            var containerAnimation = ObjectAnimator.OfFloat(FullPageImagePopup, "y",
                MainApplication.ScreenHeight, 0);
            containerAnimation.SetDuration(200);
            containerAnimation.Start();

            // Visibility is set right after the animation starts. Because the start value puts the
            // view off screen, it does not flash at its final place first.
            FullPageImagePopup.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Reverses the show animation from y 0 to the screen height. It reads FullPageImagePopup,
        /// which ShowFullPageImagePopup assigns on its first call, so the popup has to have been
        /// shown once before this runs.
        /// </summary>
        public void HideFullPageImagePopup()
        {
            var displayMetrics = Resources.DisplayMetrics;
            var containerAnimation = ObjectAnimator.OfFloat(FullPageImagePopup, "y",
                0, MainApplication.ScreenHeight);
            containerAnimation.SetDuration(200);
            // The view becomes Gone only after the slide ends, so the animation stays visible the
            // whole way down.
            containerAnimation.AnimationEnd += (sender, e) =>
            {
                FullPageImagePopup.Visibility = ViewStates.Gone;
            };
            containerAnimation.Start();
        }

        /// <summary>
        /// Fills the shared full-page popup with an image, title, description and an HTML body,
        /// sets the overlay image's alpha from opacity, and wires an optional action button. The
        /// action string uses the same "openlink?url=" and "copy?text=" forms as the image popup,
        /// and the stored action goes into _fullPageAction. The popup then slides up from the
        /// bottom edge over 200 ms.
        /// </summary>
        public void ShowFullPagePopupHtml(string imageUrl, string title, string description, string html,
            decimal opacity, string actionName = "", string action = "")
        {
            // The keyboard is hidden before the full-screen popup covers the screen.
            HideSoftKeyboard();

            // The HTML variant shows the web view in place of the scroll view that holds the plain
            // text body.
            FullPageScrollView.Visibility = ViewStates.Gone;
            FullPageWebView.Visibility = ViewStates.Visible;

            ImageService.Instance
                .LoadUrl(imageUrl)
                .Into(FullPagePopupImage);

            FullPagePopupTitle.Text = title;
            FullPagePopupDescription.Text = description;
            // The plain-text body is cleared, so text from an earlier plain popup does not stay in
            // the hidden scroll view.
            FullPagePopupBody.Text = "";

            // The HTML string is passed straight to WebView.LoadData as the page content, with its
            // MIME type and encoding named.
            FullPageWebView.LoadData(html, "text/html", "UTF-8");

            // The decimal opacity becomes the view's alpha, from 0 (fully transparent) to 1
            // (opaque). Example: 0.6 leaves the overlay image 60% opaque.
            FullpagePopupImageOpacity.Alpha = (float)opacity;

            if (!string.IsNullOrEmpty(action))
            {
                FullPageActionButton.Visibility = ViewStates.Visible;
                // actionName is used only as the button label. The action string decides what the
                // button does.
                FullPageActionButton.Text = actionName;
                // Unlike the image popup, the action is not cleared when no action is given. The
                // button is only hidden.
                _fullPageAction = () =>
                {
                    if (action.Contains("openlink?url"))
                    {
                        // Example: "openlink?url=X" opens "X" in a Custom Tab, the same way as in
                        // the image popup.
                        var url = action.Split(new[] { "?url=" }, StringSplitOptions.None)[1];

                        CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder();
                        CustomTabsIntent customTabsIntent = builder.Build();
                        customTabsIntent.LaunchUrl(this, global::Android.Net.Uri.Parse(url));
                    }
                    else if (action.Contains("copy?text="))
                    {
                        var text = action.Split(new[] { "?text=" }, StringSplitOptions.None)[1];

                        ClipboardManager myClipboard = (ClipboardManager)GetSystemService(ClipboardService);
                        ClipData myClip = ClipData.NewPlainText("Source Text", text);
                        myClipboard.PrimaryClip = myClip;

                        Toast(Resource.String.StrCopiedCouponCode, ToastType.Info);
                    }
                };
            }
            else
            {
                FullPageActionButton.Visibility = ViewStates.Gone;
            }

            var displayMetrics = Resources.DisplayMetrics;
            // Same slide-up as the image popup, applied to FullPagePopup.
            var containerAnimation = ObjectAnimator.OfFloat(FullPagePopup, "y",
                MainApplication.ScreenHeight, 0);
            containerAnimation.SetDuration(200);
            containerAnimation.Start();

            FullPagePopup.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Refreshes the header, the coupon and the cart badge every time the screen returns to the
        /// foreground. Because GetDescription dequeues or flips a counter, each resume shows the
        /// next queued message or the other of the two default messages.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // The header texts are refreshed only on screens where ShowProfile is true.
            if (ShowProfile)
            {
                profileName.Text = GetTitle();
                profileDescription.Text = GetDescription();
            }

            // GetType returns the runtime class, so the checks below depend on which activity
            // built on this class is resuming, not on SyvatorActivity itself.
            var type = GetType();

            // Any screen outside the checkout flow drops an applied coupon on resume and tells the
            // user. The screens listed here keep it, so moving between checkout steps does not
            // lose it.
            if (type != typeof(ServiceTimeActivityV2) && type != typeof(OrderInstrctionsActivity) &&
                type != typeof(PaymentMethodsActivity) && type != typeof(AddPaymentMethodActivity) &&
                type != typeof(OverviewActivity) && type != typeof(OutsActivity) && GetType() != typeof(DonationsActivity))
            {
                // The error toast appears only when a coupon was actually removed. Resuming with
                // no coupon is silent.
                if (Helper.Coupon != null)
                {
                    Helper.Coupon = null;
                    Toast(Resource.String.FetchAppliedRemoved, ToastType.Error);
                }
            }

            // The cart list can change on another screen, so the badge is recomputed on every
            // resume.
            HandleCartBadge();
        }

        /// <summary>
        /// Picks a camera preview size whose width/height ratio is within 0.1 of the display's
        /// long/short ratio. Example: a portrait display of 1080x2340 gives 2340/1080 ≈ 2.17, so a
        /// 1920x1080 preview (≈ 1.78) is skipped. It returns the last matching entry in list order.
        /// It returns null when nothing matches, and the scanner is then left to its own choice.
        /// </summary>
        public CameraResolution SelectLowestResolutionMatchingDisplayAspectRatio(
            List<CameraResolution> availableResolutions)
        {
            // A preview passes the filter when its width/height ratio differs from the display
            // ratio by less than 0.1.
            const double aspectTolerance = 0.1;
            CameraResolution result = null;

            // The long side is taken as "height" in either orientation, so the target ratio is
            // always 1 or more, just like the camera's width/height.
            var displayOrientationHeight = (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait)
                            ? DeviceDisplay.MainDisplayInfo.Height
                            : DeviceDisplay.MainDisplayInfo.Width;

            var displayOrientationWidth = (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait)
                            ? DeviceDisplay.MainDisplayInfo.Width
                            : DeviceDisplay.MainDisplayInfo.Height;

            // Example in landscape: a display 2340 wide and 1080 high gives the same 2340/1080 ≈
            // 2.17 as the portrait case, because the long side is always the numerator.
            var targetRatio = displayOrientationHeight / displayOrientationWidth;
            var minDiff = displayOrientationHeight;
            var minHeight = double.MaxValue;

            // Example: with a target of about 2.17, a 2400x1080 preview gives 2.22, a difference
            // of about 0.06, and passes. A 1920x1080 preview gives 1.78 and is left out. An empty
            // list or no passing entry leaves result null.
            foreach (var r in availableResolutions.Where(r =>
                Math.Abs((double)r.Width / r.Height - targetRatio) < aspectTolerance))
            {
                if (Math.Abs(r.Height - minDiff) < minHeight)
                {
                    minHeight = Math.Abs(r.Height - minDiff);
                }

                result = r;
            }

            return result;
        }

        //Search Article with Scanner

        private async Task ShowProductScanner()
        {
            try
            {
                HideSoftKeyboard();

                PermissionStatus status;

                try
                {
                    // The user is asked for the camera only when it is not already granted. A
                    // granted status skips the prompt.
                    status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                    if (status != PermissionStatus.Granted)
                    {
                        status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                    }
                }
                catch (Exception ex)
                { }

                // The Essentials request above only prompts the user. This plugin check alone
                // decides whether the scanner opens. Errors from the prompt are ignored.
                var hasPermission = await CheckPermission(Permission.Camera);

                if (hasPermission)
                {
                    // ZXing.Net.Mobile on Android needs Initialize with the Application before a
                    // scanner is used, so it runs before each scanner is created.
                    MobileBarcodeScanner.Initialize(Application);

                    // TryHarder makes ZXing spend more time per frame to decode codes that are
                    // hard to read.
                    var options = new MobileBarcodeScanningOptions
                    {
                        TryHarder = true
                    };

                    // The method group becomes the scanner's callback. The scanner passes in the
                    // preview sizes the camera supports, and a null return leaves the choice to
                    // the scanner.
                    options.CameraResolutionSelector = SelectLowestResolutionMatchingDisplayAspectRatio;

                    // Product scans accept only UPC symbologies. Other retail barcodes are not
                    // decoded.
                    options.PossibleFormats = new List<ZXing.BarcodeFormat>
                    {
                        ZXing.BarcodeFormat.UPC_A,
                        ZXing.BarcodeFormat.UPC_E,
                        ZXing.BarcodeFormat.UPC_EAN_EXTENSION
                    };

                    var scanner = new MobileBarcodeScanner();

                    // With UseCustomOverlay set, the layout inflated below replaces the scanner's
                    // default overlay. It is inflated with no parent and handed over as a plain
                    // view.
                    scanner.UseCustomOverlay = true;

                    var layout = LayoutInflater.Inflate(Resource.Layout.activity_scanner_overlay_product, null);
                    var _close = layout.FindViewById<CustomImageView>(Resource.Id.camera_close);
                    // Cancel makes Scan return null, which falls through without a search.
                    _close.Click += (sender, e) =>
                    {
                        scanner.Cancel();
                    };

                    scanner.CustomOverlay = layout;

                    // Scan completes when a code is decoded or when Cancel is called from the
                    // overlay's close button.
                    var result = await scanner.Scan(options);

                    // A null result or empty text counts as no scan, and the method ends with no
                    // message.
                    if (result != null && !string.IsNullOrEmpty(result.Text))
                    {
                        // Connectivity is checked after scanning, so the camera can open offline,
                        // but no search starts without a connection.
                        if (!Helper.HasInternetConnectivity)
                        {
                            Toast(Resource.String.WarningNoInternetConnection, ToastType.Error);
                            return;
                        }

                        // On in-store browsing screens a scan searches the current store.
                        // Everywhere else it looks for stores that carry the item.
                        if (GetType() == typeof(DynamicDepartmentsActivity) || GetType() == typeof(DepartmentsActivity) ||
                            GetType() == typeof(SectionsActivity) || GetType() == typeof(MenuActivity))
                        {
                            await StoreScanSearch(result.Text);

                            return;
                        }
                        else
                        {
                            await GenericScanSearch(result.Text);

                            return;
                        }
                    }
                }
                else
                {
                    Toast(Resource.String.StrErrorCameraPermissions, ToastType.Error);
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Searches the last selected store for the scanned UPC and reacts with a dialog or a
        /// toast. The lookup runs in a discarded Task.Run, so the method returns as soon as the
        /// task is queued and the caller's await does not wait for the search. It reads
        /// Helper.LastSelectedBusiness.Id, so a store must already be selected.
        /// </summary>
        private async Task StoreScanSearch(string upc)
        {
            HideSoftKeyboard();

            // Each scan is recorded as a ComponentClick interaction with the UPC as its only
            // property.
            DataServices.RegisterInteraction(InteractionType.ComponentClick, new Dictionary<string, string>
            {
                { "UPC", upc }
            });

            // Loading starts here, and each branch in the UI callback stops it.
            StartLoading();

            // The lookup runs off the UI thread. Every view change then goes back through
            // RunOnUiThread.
            _ = Task.Run(async () =>
            {
                // result is a list of matching items. Null and empty are treated the same below.
                var result = await DataServices.SearchArticlesByUPCinStore(upc, Helper.LastSelectedBusiness.Id);

                RunOnUiThread(async () =>
                {
                    if (result == null || result.Count == 0)
                    {
                        // The dialog is not cancelable, so the back button or a tap outside does
                        // not close it. Only OK dismisses it.
                        AlertDialog notFoundDialog = new AlertDialog.Builder(this)
                                 .SetTitle(Resources.GetString(Resource.String.StrProductNotFoundInStoreTitle))
                                 .SetMessage(Resources.GetString(Resource.String.StrProductNotFoundInStoreBody))
                                 .SetPositiveButton("OK", new EventHandler<DialogClickEventArgs>((s, e) =>
                                 {
                                     if (s is AlertDialog dialog)
                                     {
                                         dialog.Dismiss();
                                     }
                                 }))
                                 .SetCancelable(false)
                                 .Create();
                        // The dialog is shown only while the activity is alive, since the result
                        // can arrive after the user has left.
                        if (!this.IsDestroyed && !this.IsFinishing)
                            notFoundDialog.Show();
                        StopLoading();
                        return;
                    }

                    // Loading stops before any toast, so the toast's button can start loading
                    // again on its own.
                    StopLoading();

                    // One item with no age restriction offers a direct add-to-cart. An
                    // age-restricted single match only shows a notice. Several matches offer a
                    // full search.
                    if (result.Count == 1 && result[0].CheckId == false)
                    {
                        try
                        {
                            // The toast carries an "add to cart" button. Its action builds the
                            // line from the single match and then opens that item's screen.
                            var button = new MessageAction.Builder()
                                     .SetText(Resource.String.StrAddToCart)
                                    .SetAction(async action =>
                                    {
                                        StartLoading();

                                        // The price comes from the first entry of ItemPricings, so
                                        // the match needs at least one pricing. WeightType is cast
                                        // from the item's value to RandomWeightType.
                                        var orderItem = new Core.Client.Models.OrderItemModel()
                                        {
                                            ItemId = result[0].Id,
                                            Amount = 1,
                                            HasRandomWeight = result[0].HasRandomWeight,
                                            WeightType = (Core.Client.Enums.RandomWeightType)result[0].WeightType,
                                            Type = Core.Client.Enums.MenuItemType.regular,
                                            Name = result[0].Name,
                                            Price = result[0].ItemPricings[0].Price
                                        };

                                        // cartItem copies every field of orderItem, so the object
                                        // stored in the cart is separate from the one built above.
                                        var cartItem = new Core.Client.Models.OrderItemModel
                                        {
                                            ItemId = orderItem.ItemId,
                                            Amount = orderItem.Amount,
                                            HasRandomWeight = orderItem.HasRandomWeight,
                                            WeightType = orderItem.WeightType,
                                            Type = orderItem.Type,
                                            Name = orderItem.Name,
                                            Price = orderItem.Price,
                                        };

                                        // A product already in the cart has its amount set back to
                                        // 1 rather than increased. Otherwise it is added as a new
                                        // line.
                                        var itemInCart = Helper.globalCartItemsList.Where(o => o.ItemId == cartItem.ItemId);
                                        if (itemInCart.Count() > 0)
                                        {
                                            var firstItem = itemInCart.FirstOrDefault();
                                            firstItem.Amount = 1;
                                        }
                                        else
                                        {
                                            // The badge is not redrawn here. OnResume calls
                                            // HandleCartBadge when this screen comes back from the
                                            // item screen.
                                            Helper.globalCartItemsList.Add(cartItem);
                                        }

                                        StopLoading();
                                        Toast(Resource.String.StrProductAddToCart, ToastType.Success);

                                        try
                                        {
                                            // The item screen shows Helper.LastSelectedMenuItem.
                                            Helper.LastSelectedMenuItem = result[0];
                                            var intent = new Intent(this, typeof(MenuItemActivity));
                                            // The item id also goes in the intent as "itemId",
                                            // next to the shared LastSelectedMenuItem.
                                            intent.PutExtra("itemId", result[0].Id);
                                            StartActivity(intent);
                                        }
                                        catch (Exception) { }
                                    })
                                    .Create();

                            Toast(Resource.String.StrUpcItemFoundInStoreSingle, ToastType.Info, 5000, button);
                        }
                        catch (Exception) { Toast(Resource.String.StrUpcItemFoundInStoreSingle, ToastType.Info, 5000); }
                    }
                    else if (result.Count == 1 && result[0].CheckId == true)
                    {
                        // An age-restricted single match gets only a notice, with no add-to-cart
                        // action.
                        Toast(Resource.String.StrUpcItemFoundInStoreSingleAgeRestriction, ToastType.Info);
                    }
                    else
                    {
                        var button = new MessageAction.Builder()
                                 .SetText(Resource.String.StrSearch)
                                .SetAction(async action =>
                                {
                                    StartLoading();

                                    // Unlike the UPC lookup above, this runs the store's general
                                    // article search with the UPC as the query text.
                                    var resultSearch = await DataServices.SearchArticlesByStore(upc, Helper.LastSelectedBusiness.Id);

                                    // Search results and the scanned code pass to the search
                                    // screen through shared preferences, not intent extras.
                                    var jsonString = JsonConvert.SerializeObject(resultSearch);
                                    // The keys "SearchResults" and "ArticleToSearch" must match
                                    // the ones the search screen reads back.
                                    SimpleObjectSharedPreference.SaveObject(jsonString, "SearchResults");
                                    SimpleObjectSharedPreference.SaveObject(upc, "ArticleToSearch");

                                    var intent = new Intent(this, typeof(ProductSearchActivity));
                                    intent.PutExtra("fromProductScan", true);
                                    // The first department and its first section are passed as the
                                    // context for the results. Either can be null when the lists
                                    // are empty.
                                    intent.PutExtra("belongsCategoryId", Helper._fenvolixService.CurrentState.Departments.Items.FirstOrDefault()?.Id);
                                    intent.PutExtra("belongsSectionId", Helper._fenvolixService.CurrentState.Departments.Items.FirstOrDefault()?.Sections?.FirstOrDefault()?.Id);
                                    StartActivity(intent);

                                    StopLoading();
                                })
                                .Create();

                        Toast(Resource.String.StrUpcItemFoundInStore, ToastType.Info, 5000, button);
                    }
                });
            });
        }

        /// <summary>
        /// Looks for stores that carry the scanned UPC. No store shows a not-found dialog, several
        /// stores open the store choice with the item grouped by store, and exactly one store opens
        /// the store finder panel for it. Like StoreScanSearch, the lookup runs in a discarded task
        /// and the method returns before it ends.
        /// </summary>
        private async Task GenericScanSearch(string upc)
        {
            HideSoftKeyboard();

            DataServices.RegisterInteraction(InteractionType.ComponentClick, new Dictionary<string, string>
            {
                { "UPC", upc }
            });

            // Called from the scanner's continuation, so the loading indicator is started
            // explicitly on the UI thread.
            RunOnUiThread(() => {
                StartLoading();
            });

            _ = Task.Run(async () =>
            {
                // result is a list of businesses. Null and empty both lead to the not-found
                // dialog.
                var result = await DataServices.SearchBusinessesWithItem(upc);

                RunOnUiThread(async () =>
                {
                    if (result == null || result.Count == 0)
                    {
                        AlertDialog notFoundDialog = new AlertDialog.Builder(this)
                                 .SetTitle(Resource.String.StrProductNotFoundTitle)
                                 .SetMessage(Resource.String.StrProductNotFoundBody)
                                 .SetPositiveButton("OK", new EventHandler<DialogClickEventArgs>((s, e) =>
                                 {
                                     if (s is AlertDialog dialog)
                                     {
                                         dialog.Dismiss();
                                     }
                                 }))
                                 .SetCancelable(false)
                                 .Create();
                        // The dialog is shown only if the activity is still alive when the result
                        // arrives. Loading stops either way.
                        if (!this.IsDestroyed && !this.IsFinishing)
                            notFoundDialog.Show();
                        StopLoading();
                    }
                    else if (result.Count > 1)
                    {
                        // Several stores carry the product: its items across the stores, grouped
                        // by store, are offered in the store choice.
                        var items = await DataServices.BarcodeScan(upc);
                        if (!this.IsDestroyed && !this.IsFinishing)
                            ShowStoreChoice(items);
                        StopLoading();
                    }
                    else
                    {
                        // The one store that carries the item is offered in the store finder.
                        FFImageLoading.ImageService.Instance
                                .LoadUrl(GitHubUrls.LOGO_PATH + result[0].LogoImage)
                                .Transform(new CircleTransformation())
                                .Into(FindViewById<CustomImageViewAsync>(Resource.Id.store_finder_image));

                        // The "found" layout replaces the default one, and the red layout with
                        // store name and address replaces the plain title.
                        FindViewById<RelativeLayout>(Resource.Id.store_found).Visibility = ViewStates.Visible;
                        FindViewById<RelativeLayout>(Resource.Id.store_default).Visibility = ViewStates.Gone;

                        FindViewById<LinearLayout>(Resource.Id.store_red_layout).Visibility = ViewStates.Visible;
                        FindViewById<TextView>(Resource.Id.store_finder_title).Visibility = ViewStates.Gone;
                        FindViewById<TextView>(Resource.Id.store_finder_franchise).Text = result[0].Name;
                        // Only the first location's Address1 is shown, so the store needs at least
                        // one location.
                        FindViewById<TextView>(Resource.Id.store_finder_location).Text = result[0].Locations[0].Address1;

                        // This local is the store finder panel. Inside this block it hides the
                        // cart panel field that has the same name.
                        RelativeLayout CartView = FindViewById<RelativeLayout>(Resource.Id.store_finder_cart);

                        // Choosing the store makes it the current business. A store offering
                        // neither pickup nor delivery stops here with a notice, and the selection
                        // already made is kept.
                        View.IOnClickListener storeListener = new OnClickListener(() =>
                        {
                            CartView.Visibility = ViewStates.Gone;
                            // The service picker result and the selected business are set before
                            // the pickup/delivery check, so they stay set even when the check
                            // stops the flow.
                            ServicePickerActivity.ServicePickerResult = Core.Client.Enums.ServicePickerResult.Success;
                            Helper.LastSelectedBusiness = result[0];
                            Helper.LastSelectedBusiness = result[0];

                            // The store's pickup and delivery flags are copied into Helper for the
                            // screens that follow.
                            Helper.PickupExists = Helper.LastSelectedBusiness.AllowPickUp;
                            Helper.DeliveryExists = Helper.LastSelectedBusiness.AllowDelivery;

                            if (!Helper.PickupExists && !Helper.DeliveryExists)
                            {
                                Toast(Resource.String.StrLocationNotAvailable, ToastType.Info);
                                return;
                            }
                            var intent = new Intent(this, typeof(DynamicDepartmentsActivity));
                            // The departments screen is opened with "fromProductScan" set to true.
                            intent.PutExtra("fromProductScan", true);
                            StartActivity(intent);
                        });
                        // The found and default containers share one listener, so a tap on either
                        // selects the store.
                        FindViewById<RelativeLayout>(Resource.Id.store_found_container).SetOnClickListener(storeListener);
                        FindViewById<RelativeLayout>(Resource.Id.store_default_container).SetOnClickListener(storeListener);

                        // Closing only hides the panel. No business is selected and no screen
                        // opens.
                        View.IOnClickListener closeListener = new OnClickListener(() =>
                        {
                            CartView.Visibility = ViewStates.Gone;
                        });

                        // Four controls close the panel: the cancel button and the close icons of
                        // the found, not-found and default layouts.
                        FindViewById<Button>(Resource.Id.store_finder_cancel).SetOnClickListener(closeListener);
                        FindViewById<ImageView>(Resource.Id.store_finder_close).SetOnClickListener(closeListener);
                        FindViewById<ImageView>(Resource.Id.store_finder_close_not_found).SetOnClickListener(closeListener);
                        FindViewById<ImageView>(Resource.Id.store_finder_close_default).SetOnClickListener(closeListener);

                        // The modal slides up from the screen height to 0 over 500 ms, after which
                        // the whole panel is made visible.
                        Android.Animation.ObjectAnimator objectAnimatorY = Android.Animation.ObjectAnimator.OfFloat(FindViewById<RelativeLayout>(Resource.Id.store_default_modal), "y", MainApplication.ScreenHeight, 0);
                        objectAnimatorY.SetDuration(500);
                        objectAnimatorY.Start();

                        FindViewById<RelativeLayout>(Resource.Id.store_finder_cart).Visibility = ViewStates.Visible;

                        StopLoading();
                    }
                });
            });
        }

        /// <summary>
        /// Scans QR and PDF417 codes for self-checkout and station ordering. The code's text
        /// decides whether it goes to the self-checkout service, goes to the station service or is
        /// rejected. The loading indicator runs from the end of the scan until the result is
        /// handled.
        /// </summary>
        async Task ShowQrScanner()
        {
            HideSoftKeyboard();
            try
            {
                PermissionStatus status;

                try
                {
                    status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Xamarin.Essentials.Permissions.Camera>();
                    if (status != PermissionStatus.Granted)
                    {
                        status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.Camera>();
                    }
                }
                catch (Exception ex)
                { }

                var hasPermission = await CheckPermission(Permission.Camera);
                if (hasPermission)
                {
                    // The interaction is recorded once permission is granted and before scanning,
                    // so a cancelled scan is still counted.
                    DataServices.RegisterInteraction(InteractionType.SelfCheckoutQR, null);

                    MobileBarcodeScanner.Initialize(Application);

                    var options = new MobileBarcodeScanningOptions
                    {
                        TryHarder = true
                    };

                    options.CameraResolutionSelector = SelectLowestResolutionMatchingDisplayAspectRatio;

                    // Only QR and PDF417 codes are decoded here, unlike the product scanner's UPC
                    // formats.
                    options.PossibleFormats = new List<ZXing.BarcodeFormat>
                    {
                        ZXing.BarcodeFormat.QR_CODE,
                        ZXing.BarcodeFormat.PDF_417
                    };

                    var scanner = new MobileBarcodeScanner();

                    scanner.UseCustomOverlay = true;

                    // The QR scanner uses its own overlay layout, and the close button cancels the
                    // scan the same way as for products.
                    var layout = LayoutInflater.Inflate(Resource.Layout.activity_scanner_overlay, null);
                    var _close = layout.FindViewById<CustomImageView>(Resource.Id.camera_close);
                    _close.Click += (sender, e) =>
                    {
                        scanner.Cancel();
                    };

                    scanner.CustomOverlay = layout;

                    var result = await scanner.Scan(options);

                    // Loading starts even when the scan was cancelled, and is stopped after the
                    // result is handled.
                    RunOnUiThread(() =>
                    {
                        StartLoading();
                    });

                    // A null result means the scan was cancelled. Nothing is shown, and loading is
                    // stopped further down.
                    if (result != null)
                    {
                        // The "?lid=" check comes before the "?sid=" check. A code carrying both
                        // goes down the self-checkout path.
                        if (result.Text.Contains("caldeto") && result.Text.Contains("?lid="))
                        {
                            Analytics.TrackEvent("Scanned QR Successfully");

                            // Keeps everything after the first '?' and strips "sid=". A "lid="
                            // prefix stays in the string sent to the service.
                            var queryString = result.Text.Trim().Split('?')[1].Replace("sid=", "");
                            // The self-checkout service returns only success or failure. That
                            // value picks the toast.
                            var succesful =
                                await DataServices.SelfCheckoutQRCode(queryString, Helper._fenvolixService.CurrentState.Profile.Id);

                            RunOnUiThread(() =>
                            {
                                try
                                {
                                    if (succesful)
                                    {
                                        Toast(Resource.String.StrSelfCheckoutQRSuccesful, ToastType.Success);
                                    }
                                    else
                                    {
                                        Toast(Resource.String.StrErrorCouldNotOrderStation, ToastType.Error);
                                    }
                                }
                                catch (Exception) { }
                            });
                        }
                        else if (result.Text.Contains("caldeto") && result.Text.Contains("?sid=")) //Station
                        {
                            Analytics.TrackEvent("Scanned QR Successfully");

                            // Example: a code ending in "?sid=ABC" sends "ABC" to the station
                            // service.
                            var code = result.Text.Trim().Split('?')[1].Replace("sid=", "");
                            // The error string is passed to the service, and its tuple result
                            // carries a message in Item1 and an optional popup in Item2.
                            var scanResult = await DataServices.StationQRCodeV2(code, Helper._fenvolixService.CurrentState.Profile.Id, Resources.GetString(Resource.String.StrErrorCouldNotOrderStation));

                            RunOnUiThread(() =>
                            {
                                try
                                {
                                    // Item1 carries an error message and wins over any popup. An
                                    // empty Item1 with a null Item2 means the checkout completed
                                    // with nothing to show.
                                    if (string.IsNullOrEmpty(scanResult.Item1))
                                    {
                                        if (scanResult.Item2 != null)
                                        {
                                            // The image popup flag is checked first, then the HTML
                                            // flag. Any other popup uses the plain full-page
                                            // popup.
                                            if (scanResult.Item2.IsFullPageImagePopup)
                                            {
                                                ShowFullPageImagePopup(scanResult.Item2.ImageUrl, scanResult.Item2.ButtonColorHex, scanResult.Item2.ButtonTextColorHex, scanResult.Item2.ButtonText, scanResult.Item2.ButtonAction);
                                            }
                                            else if (scanResult.Item2.IsHtmlBody)
                                            {
                                                ShowFullPagePopupHtml(scanResult.Item2.ImageUrl, scanResult.Item2.Title, scanResult.Item2.Description, scanResult.Item2.Body, scanResult.Item2.Opacity, scanResult.Item2.ButtonText, scanResult.Item2.ButtonAction);
                                            }
                                            else
                                            {
                                                ShowFullPagePopup(scanResult.Item2.ImageUrl, scanResult.Item2.Title, scanResult.Item2.Description, scanResult.Item2.Body, scanResult.Item2.Opacity, scanResult.Item2.ButtonText, scanResult.Item2.ButtonAction);
                                            }
                                        }
                                        else
                                        {
                                            Toast(Resource.String.StrCheckoutCompleted, ToastType.Info);
                                        }
                                    }
                                    else
                                    {
                                        Toast(scanResult.Item1, ToastType.Error);
                                    }
                                }
                                catch (Exception) { }
                            });
                        }
                        else
                        {
                            // A code that lacks "caldeto" or has neither "?lid=" nor "?sid=" gets
                            // the invalid-code toast.
                            Toast(Resource.String.StrErrorInvalidQRCodeStation, ToastType.Error);
                        }
                    }

                    // Loading stops here for every scanned or cancelled result. When permission is
                    // denied, loading never starts.
                    base.RunOnUiThread(() =>
                    {
                        StopLoading();
                    });
                }
                else
                {
                    Toast(Resource.String.StrErrorCameraPermissions, ToastType.Error);
                }
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
        }

        /// <summary>
        /// Builds the greeting from the hour on the device clock and the profile's first name.
        /// Example: at 14:30 the hour is 14, so the afternoon string is used. The name goes into
        /// the resource's format placeholder, and an empty string is used when CurrentState is
        /// null.
        /// </summary>
        string GetTitle()
        {
            // Hours 0–11 greet morning, 12–16 afternoon, 17–23 night. Removing " !" keeps the
            // exclamation mark against the name.
            if (DateTime.Now.Hour <= 11)
            {
                return string.Format(Resources.GetString(Resource.String.StrGreetMorning).Replace(" !", "!"), Helper._fenvolixService.CurrentState != null ? Helper._fenvolixService.CurrentState.Profile.FirstName : "");
            }
            else if (DateTime.Now.Hour <= 16)
            {
                return string.Format(Resources.GetString(Resource.String.StrGreetAfterNoon).Replace(" !", "!"), Helper._fenvolixService.CurrentState != null ? Helper._fenvolixService.CurrentState.Profile.FirstName : "");
            }
            else
            {
                return string.Format(Resources.GetString(Resource.String.StrGreetNight).Replace(" !", "!"), Helper._fenvolixService.CurrentState != null ? Helper._fenvolixService.CurrentState.Profile.FirstName : "");
            }
        }

        /// <summary>
        /// Returns the header's second line. Each call with a non-empty queue removes one message,
        /// so a message appears once.
        /// </summary>
        string GetDescription()
        {
            var message = "";

            // Queued messages always come first, one per call. With an empty queue and rewards on,
            // calls alternate: even counter values show the balance and odd values show the
            // generic message.
            if (Helper.MessageQueue.Count == 0)
            {
                // Post-increment compares the old counter value and then advances it. Example: a
                // counter of 4 shows the balance and leaves 5, and the next call shows the generic
                // message.
                if (Helper._fenvolixService.CurrentState.ShowRewards)
                    message = (Helper.DefaultMessageSwitch++ % 2 == 0) ?
                        System.String.Format(Resources.GetString(Resource.String.StrRewardsMessage), Helper._fenvolixService.CurrentState.Profile.RewardsBalance.ToString("N")) :
                        Resources.GetString(Resource.String.StrRandomRewardsMessage);
                else
                    message = Resources.GetString(Resource.String.StrRandomRewardsMessage);
            }
            else
            {
                message = Helper.MessageQueue.Dequeue();
            }

            return message;
        }

        /// <summary>
        /// Shows or hides the cart button, badge and count as a group. ShouldHideCart hides all
        /// three whatever the cart holds.
        /// </summary>
        public void HandleCartBadge()
        {
            if (!ShouldHideCart)
            {
                if (Helper.globalCartItemsList.Count > 0)
                {
                    CartButton.Visibility = ViewStates.Visible;
                    CartBadge.Visibility = ViewStates.Visible;
                    CartAmount.Visibility = ViewStates.Visible;

                    decimal totalAmount = 0;

                    // Example: lines of 2 cans and one weighed item give a badge of 3.
                    foreach (var item in Helper.globalCartItemsList)
                    {
                        // A random-weight line counts as one product whatever its weight. Example:
                        // 2 cans plus a 0.75 lb weighed item gives 3.
                        totalAmount += item.HasRandomWeight ? 1 : item.Amount;
                    }

                    // "0.####" drops trailing zeros, so 3.0000 shows as "3".
                    CartAmount.Text = totalAmount.ToString("0.####");
                }
                else
                {
                    // Invisible, not Gone, keeps the controls' space, so nearby toolbar views do
                    // not move when the cart empties.
                    CartButton.Visibility = ViewStates.Invisible;
                    CartBadge.Visibility = ViewStates.Invisible;
                    CartAmount.Visibility = ViewStates.Invisible;

                    CartAmount.Text = string.Empty;
                }
            }
            else
            {
                CartButton.Visibility = ViewStates.Invisible;
                CartBadge.Visibility = ViewStates.Invisible;
                CartAmount.Visibility = ViewStates.Invisible;

                CartAmount.Text = string.Empty;
            }
        }

        /// <summary>
        /// Redraws the badge, then totals the cart list for the cart panel's count and price
        /// labels.
        /// </summary>
        public void UpdateCartTotals()
        {
            HandleCartBadge();

            decimal totalAmount = 0, totalPrice = 0;

            foreach (var item in Helper.globalCartItemsList)
            {
                totalAmount += item.HasRandomWeight ? 1 : item.Amount;
                // Amount times Price is used for every line. Example: a random-weight line with
                // Amount 0.75 and Price 4.00 adds 3.00 to the price but counts as 1 product.
                totalPrice += item.Amount * item.Price;

                if (item.AddOns != null)
                {
                    foreach (var _mod in item.AddOns)
                    {
                        // An add-on with amount 0 is set to 1 in the cart itself, not only for
                        // this sum.
                        if (_mod.Amount == 0)
                            _mod.Amount = 1;

                        // Add-on cost scales with the item amount. Example: an item at 3.00 x2
                        // with one add-on at 0.50 gives 6.00 + 1.00 = 7.00.
                        totalPrice += (_mod.Price * _mod.Amount) * item.Amount;
                    }
                }
            }

            // The singular label is used only for exactly 1. Example: a total of 2 shows "2"
            // followed by the plural string, and "0.#####" drops trailing zeros.
            if (totalAmount == 1)
                CartAmountLabel.Text = totalAmount.ToString("0.#####") + " " + Resources.GetString(Resource.String.StrCartSingleProductAmount);
            else
                CartAmountLabel.Text = totalAmount.ToString("0.#####") + " " + Resources.GetString(Resource.String.StrCartProductAmounts);

            // "C" formats with the current culture's currency.
            CartTotalLabel.Text = totalPrice.ToString("C");
        }

        /// <summary>
        /// Fills and opens the cart panel: service type, minimum-bypass note, store name, totals,
        /// item list and the continue-shopping button, then slides and fades it in. Without
        /// internet it only shows a toast. It reads Helper.finalOrder and
        /// Helper.LastSelectedBusiness, and any exception is sent to Crashes.TrackError, which
        /// leaves the panel unchanged.
        /// </summary>
        public async Task ShowCart()
        {
            HideSoftKeyboard();

            try
            {
                if (!Helper.HasInternetConnectivity)
                {
                    Toast(Resource.String.StrShowCartWithoutInternet, ToastType.Error);
                    return;
                }

                DataServices.RegisterInteraction(InteractionType.OpenedCart, null);

                // The label first gets the order type's enum name. Only the self-checkout branch
                // keeps it visible, and there it replaces the name with a resource string.
                CartServiceLabel.Text = Helper.finalOrder.Type.ToString();

                // Self-checkout and hotel orders both show the self-checkout label and hide the
                // pickup/delivery picker.
                if (Helper.finalOrder.Type == Core.Client.Enums.OrderType.SelfCheckout || Helper.finalOrder.Type == Core.Client.Enums.OrderType.Hotel)
                {
                    CartServicePicker.Visibility = ViewStates.Invisible;
                    CartServiceLabel.Visibility = ViewStates.Visible;
                    CartServiceLabel.Text = Resources.GetString(Resource.String.SelfCheckout);
                }
                else
                {
                    CartServiceLabel.Visibility = ViewStates.Gone;
                    CartServicePicker.Visibility = ViewStates.Visible;

                    // Any other order type highlights delivery.
                    if (Helper.finalOrder.Type == Core.Client.Enums.OrderType.Pickup)
                    {
                        CartPickupBtn.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.btn_cart_pickup_active));
                        CartPickupBtn.SetTextColor(Color.White);

                        CartDeliveryBtn.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.btn_cart_delivery_inactive));
                        CartDeliveryBtn.SetTextColor(Resources.GetColor(Resource.Color.syvator_blue));
                    }
                    else
                    {
                        CartPickupBtn.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.btn_cart_pickup_inactive));
                        CartPickupBtn.SetTextColor(Resources.GetColor(Resource.Color.syvator_blue));

                        CartDeliveryBtn.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.btn_cart_delivery_active));
                        CartDeliveryBtn.SetTextColor(Color.White);
                    }
                }

                // BypassMinimum decides whether the additional-items note is shown.
                if ((Helper.finalOrder != null && Helper.finalOrder.BypassMinimum))
                {
                    CartAdditionalItemsOrderLabel.Visibility = ViewStates.Visible;
                }
                else
                {
                    CartAdditionalItemsOrderLabel.Visibility = ViewStates.Gone;
                }

                CartStoreName.Text = Helper.LastSelectedBusiness.Name;

                // Totals are computed before the list is redrawn. UpdateCartTotals also sets zero
                // add-on amounts to 1, so the adapter already shows the changed amounts.
                this.UpdateCartTotals();
                this.CartItemsAdapter.NotifyDataSetChanged();

                var type = GetType();

                // Shopping screens hide "continue shopping", since closing the cart already
                // returns the user to shopping.
                if (type == typeof(DynamicDepartmentsActivity) || type == typeof(DepartmentsActivity) ||
                    type == typeof(SectionsActivity) || type == typeof(MenuActivity) || type == typeof(MenuItemActivity))
                {
                    ContinueShoppingButton.Visibility = ViewStates.Gone;
                }
                else
                {
                    ContinueShoppingButton.Visibility = ViewStates.Visible;
                }

                // The cart fades in while sliding up. Both animations run for 200 ms so they
                // finish together.
                var fade = ObjectAnimator.OfFloat(CartView, "alpha", 1f);
                var containerAnimation = ObjectAnimator.OfFloat(CartView, "y", MainApplication.ScreenHeight, 0);
                containerAnimation.SetDuration(200);
                fade.SetDuration(200);
                containerAnimation.Start();
                fade.Start();

                // The panel is made visible after both animators start, beginning off screen at
                // the screen height.
                CartView.Visibility = ViewStates.Visible;
            }
            catch (System.Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Slides the cart down to the screen height and fades it to alpha 0 over 200 ms. The alpha
        /// stays at 0 afterwards, which is where ShowCart's fade starts.
        /// </summary>
        public void HideCart()
        {
            var fade = ObjectAnimator.OfFloat(CartView, "alpha", 0f);
            var containerAnimation = ObjectAnimator.OfFloat(CartView, "y", 0, MainApplication.ScreenHeight);

            containerAnimation.SetDuration(200);
            fade.SetDuration(200);

            // The cart becomes Gone only after the slide ends, so the fade and slide stay visible.
            containerAnimation.AnimationEnd += (sender, e) =>
             {
                 CartView.Visibility = ViewStates.Gone;
             };

            containerAnimation.Start();
            fade.Start();
        }
    }
}
