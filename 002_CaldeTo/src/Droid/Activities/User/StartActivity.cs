/*
 * Runs the home screen: it puts a grid of navigation cards, a pending-order card and two lists of
 * info cards on screen, and reconciles the local cart with a cart held on the server. OnCreate
 * inflates the layout into the base class's ContentView, stores the views in fields, wires click
 * handlers, sizes cards from MainApplication.ScreenWidth, reveals cards based on the profile's
 * roles, and ends by calling SetUp, which starts the cloud-cart check. OnResume runs on every
 * return to the foreground. It reloads the pending order in the background, refreshes the
 * favorite-store label and acts on a single payment or redirect flag. It then shows any queued
 * popups. All cross-screen state is read from and written to static members of Helper and General.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AndroidX.AppCompat.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.App;
using Android.Media;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Widget;
using CaldeTo.Core;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Helpers;
using Acr.UserDialogs;
using System.Net.Http;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Data;
using AthMovil.Checkout;
using Xamarin.Essentials;
using Geolocation = Plugin.Geolocator;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using Android.Runtime;
using CaldeTo.Droid.Fragments;
using AndroidX.RecyclerView.Widget;
using Plugin.Geolocator.Abstractions;
using Microsoft.AppCenter.Analytics;
using AndroidX.CardView.Widget;
using Microsoft.AppCenter.Crashes;
using Java.IO;
using AndroidX.Browser.CustomTabs;
using Android.Net;
using System.Security.Cryptography;
using CaldeTo.Droid.Helpers;
using Plugin.Permissions;
using static Android.Views.View;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Home activity. The constructor only sets the base-class switches ShowTopBar, ShowProfile and
    /// ShowBottomBar.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class StartActivity : SyvatorActivity
    {
        /// <summary>
        /// Written by the background request in OnResume and read by the complete-order click
        /// handler. It is null when the server returned no pending order, and it keeps its last
        /// value when the request fails.
        /// </summary>
        Order pendingOrder;
        /// <summary>
        /// The store card and its two labels are found in OnCreate. OnResume rewrites the labels,
        /// so it relies on OnCreate having assigned them first.
        /// </summary>
        RelativeLayout storesCard;
        TextView storeName;
        TextView favstoreLbl;
        CardView pendingOrderCardView;
        /// <summary>
        /// Labels and button of the pending-order card. OnResume fills them whenever the server
        /// returns a pending order.
        /// </summary>
        TextView itemCountLabel, dateLabel, orderTotalLabel, storeNameLabel, completeOrderButton;

        public StartActivity()
        {
            ShowTopBar = true;
            ShowProfile = true;
            ShowBottomBar = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Hands the cloud-cart check to the UI thread. CheckCloudCart returns once it has queued
        /// its own async lambda, so this catch only sees errors raised while queuing; the queued
        /// work has its own handling.
        /// </summary>
        private void SetUp()
        {
            RunOnUiThread(() =>
            {
                try
                {
                    //Load CART also from Cloud
                    CheckCloudCart();
                }
                catch (Exception exx) 
                {
                    Crashes.TrackError(exx);
                }
            });
        }

        /// <summary>
        /// Offers to replace the local cart with the server-side cart when the server one holds
        /// more units. It loads businesses, finds the business of the first cloud item, sums both
        /// carts' Amount values and shows a two-choice dialog only when the cloud total is larger.
        /// For example, cloud amounts 2 and 1.5 give 3.5 against a local 2, so the dialog appears;
        /// a local total of 3.5 or more shows nothing.
        /// </summary>
        private void CheckCloudCart() 
        {
            RunOnUiThread(async () => 
            {
                // The flag is cleared after a successful lookup and in the catch block, so later
                // calls skip this work. When the business is not found the flag stays set.
                if (Helper.HasCloudCart)
                {
                    try
                    {
                        StartLoading();
                        // The lookup below reads Helper.globalBusinessList, so the load is awaited
                        // before it runs.
                        await DataServices.LoadFastBusinesses();

                        // First() throws on an empty cloud cart. That exception lands in the outer
                        // catch, which clears the flag and logs the issue.
                        var tempBussiness = Helper.globalBusinessList.FirstOrDefault(b => b.Id == Helper.globalCloudCart.First().BusinessId);

                        // Sums quantities, not lines, so fractional amounts add up exactly as
                        // decimals.
                        decimal cloudItemsCount = 0;
                        foreach (var cloudItem in Helper.globalCloudCart)
                        {
                            // An item whose amount cannot be added is logged and removed from the
                            // server cart, and counting continues with the next item.
                            try
                            {
                                cloudItemsCount += cloudItem.Amount;
                            }
                            catch (Exception e1)
                            {
                                await Helper._fenvolixService.SendAsync(new SendUserLogRequest(new UserLog()
                                {
                                    Type = UserLogType.CloudCartIssue,
                                    Description = "Cloud Cart General Issue",
                                    Message = "Problem with ItemId " + cloudItem.MenuItemId
                                }));
                                await Helper._fenvolixService.SendAsync(new RemoveCloudCartItemRequest(cloudItem.MenuItemId, false));
                                continue;
                            }
                        }

                        if (tempBussiness != null)
                        {
                            // Local total is built the same way, from Amount on each entry in
                            // Helper.globalCartItemsList.
                            decimal localItemsCount = 0;
                            foreach (var localItem in Helper.globalCartItemsList)
                            {
                                localItemsCount += localItem.Amount;
                            }

                            // Cleared before the dialog is built, so the check does not repeat
                            // even if the user dismisses the dialog without choosing.
                            Helper.HasCloudCart = false;
                            StopLoading();

                            //¡¡¡¡ set global variable to false in order to avoid another call to Cloud cart !!!!!

                            if (cloudItemsCount > localItemsCount)
                            {
                                // Reached only when the cloud cart holds strictly more units than
                                // the local cart; equal totals skip the prompt.
                                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                                // A custom TextView title gives bold 18sp text with padding. The
                                // question_load_cart string gets the store name as its first
                                // format argument.
                                TextView title = new TextView(this);

                                // Title Properties
                                title.SetTypeface(title.Typeface, TypefaceStyle.Bold);
                                title.SetTextSize(ComplexUnitType.Sp, 18);
                                title.SetPadding(10, 10, 10, 10);
                                title.Text = string.Format(this.Resources.GetString(Resource.String.question_load_cart), tempBussiness.Name);

                                builder.SetCustomTitle(title);


                                // Choice at index 1 rebuilds the cart from the cloud items, and
                                // index 0 clears the server cart. Dismissing the dialog without
                                // picking an item runs neither branch.
                                builder.SetItems(new string[] {
                                    this.Resources.GetString(Resource.String.dialog_yes_again),
                                    this.Resources.GetString(Resource.String.dialog_keep_cart) }, async (sender2, e2) =>
                                {
                                    // Which is the zero-based index of the tapped entry in the
                                    // array above.
                                    if (e2.Which == 1)
                                    {
                                        // The new CartObject replaces the whole current cart.
                                        // StoreId comes from the first cloud item, the same item
                                        // used to look up tempBussiness.
                                        Helper.Cart = new CartObject();
                                        Helper.Cart.StoreId = Helper.globalCloudCart[0].BusinessId;
                                        decimal newCartCount = 0;
                                        foreach (var cloudItem in Helper.globalCloudCart)
                                        {
                                            try
                                            {
                                                // Cloud amounts are decimal and CartItem.Amount is
                                                // double, hence the cast.
                                                Helper.Cart.CartItems.Add(new CartItem()
                                                {
                                                    Amount = (double)cloudItem.Amount,
                                                    ItemId = cloudItem.MenuItemId
                                                });
                                                // Tracks units copied so far; failed items are not
                                                // counted.
                                                newCartCount += cloudItem.Amount;
                                            }
                                            catch (Exception e1)
                                            {
                                                await Helper._fenvolixService.SendAsync(new SendUserLogRequest(new UserLog()
                                                {
                                                    Type = UserLogType.CloudCartIssue,
                                                    Description = "Cloud Cart General Issue",
                                                    Message = "Problem with ItemId " + cloudItem.MenuItemId
                                                }));
                                                await Helper._fenvolixService.SendAsync(new RemoveCloudCartItemRequest(cloudItem.MenuItemId, false));
                                                continue;
                                            }
                                        }

                                        // Loading the cart and setting LastSelectedBusiness both
                                        // happen before the badge is refreshed, so HandleCartBadge
                                        // runs after the cart has been replaced.
                                        StartLoading();
                                        await Helper.LoadCart(tempBussiness);
                                        Helper.LastSelectedBusiness = tempBussiness;
                                        StopLoading();
                                        HandleCartBadge();
                                    }
                                    else
                                    {
                                        //thread for clear cloud cart
                                        var t = Task.Run(async () =>
                                        {
                                            // Started without awaiting, so the dialog callback
                                            // returns at once; any failure inside this task is not
                                            // observed here.
                                            await Helper._fenvolixService.SendAsync(new ClearCloudCartRequest());
                                        });
                                    }

                                });

                                // Shown on the UI thread because CheckCloudCart runs its body
                                // through RunOnUiThread.
                                builder.Create().Show();
                            }  //showing builder
                        }  //if tempBussiness != null ...
                        else
                        {
                            // No business matches the cloud cart: only the spinner is stopped, and
                            // no dialog is shown.
                            StopLoading();
                        }

                    }
                    catch (Exception ex2)
                    {
                        // Any failure in the steps above ends up here. It sends a generic log
                        // entry instead of the per-item message.
                        Helper.HasCloudCart = false; //it was a problem, mark at clear on global, don't go ahead for call cloud cart service
                        await Helper._fenvolixService.SendAsync(new SendUserLogRequest(new UserLog()
                        {
                            Type = UserLogType.CloudCartIssue,
                            Description = "Cloud Cart General Issue",
                            Message = "Unknown Cloud Cart Issue"
                        }));
                        StopLoading();
                    }
                } //HasCloudCart

            });
        }

        /// <summary>
        /// Runs each time the activity returns to the foreground. The payment and redirect flags
        /// set elsewhere are consumed here, at most one branch per call.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();

                // Clears any loading indicator still showing before the rest of the refresh runs.
                StopLoading();

                // Not awaited, so OnResume goes on while the pending order loads. View updates are
                // posted back with RunOnUiThread because this lambda runs on a pool thread.
                Task.Run(async () =>
                {
                    try
                    {
                        var r4 = await Helper._fenvolixService.SendAsync<GetPendingOrderRequest, Order>(new GetPendingOrderRequest());
                        // A failed status or a non-empty Error leaves the card and pendingOrder
                        // unchanged.
                        if (r4.IsSuccessStatusCode && string.IsNullOrEmpty(r4.DeserializedResponse.Error))
                        {
                            pendingOrder = r4.DeserializedResponse.Data;
                            RunOnUiThread(() =>
                            {
                                try
                                {
                                    if (pendingOrder == null)
                                    {
                                        pendingOrderCardView.Visibility = ViewStates.Gone;
                                    }
                                    else
                                    {
                                        // Random-weight lines each count as one item, and other
                                        // lines are counted once per distinct MenuItemId. For
                                        // example, lines A, A, B(random), B(random), C give 2 + 2
                                        // = 4 items.
                                        int itemcount = pendingOrder.Items.Count(i => i.HasRandomWeight) + pendingOrder.Items.Where(i => !i.HasRandomWeight).GroupBy(i => i.MenuItemId).Count();

                                        storeNameLabel.Text = pendingOrder.BusinessName;
                                        // Format "C" uses the current culture's currency symbol
                                        // and separators.
                                        orderTotalLabel.Text = pendingOrder.OrderTotal.ToString("C");
                                        itemCountLabel.Text = itemcount.ToString() + " " + this.Resources.GetString(Resource.String.title_items);
                                        storeNameLabel.Text = pendingOrder.BusinessName;
                                        // Date and time use the current culture's short formats,
                                        // joined by a space.
                                        dateLabel.Text = pendingOrder.DesiredDateTime.ToShortDateString() + " " + pendingOrder.DesiredDateTime.ToShortTimeString();

                                        pendingOrderCardView.Visibility = ViewStates.Visible;
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            });
                        }
                    }
                    catch (Exception)
                    {
                    }
                });

                // Repeats the OnCreate logic so a favorite chosen on another screen shows after
                // returning.
                if (Helper.FavoriteStore != null)
                {
                    storeName.Text = Helper.FavoriteStore.Name;
                    favstoreLbl.Visibility = ViewStates.Visible;
                }
                else
                {
                    storeName.SetText(Resource.String.choose_store);
                    favstoreLbl.Visibility = ViewStates.Invisible;
                }

                // Only the first matching branch runs. The order is: start ATH Móvil payment,
                // start PayPal payment, report a pending ATH Móvil payment, then follow a
                // redirect.
                if (Helper.PerformAthMovilPayment)
                {
                    try
                    {
                        // Perform is cleared and Pending is set before the checkout call. Unless
                        // another screen resets it, the next OnResume then reaches the
                        // PendingAthMovilPayment branch below.
                        Helper.PerformAthMovilPayment = false;
                        Helper.PendingAthMovilPayment = true;

                        try
                        {
                            // A toast failure is only reported, so it cannot stop the checkout
                            // call that follows.
                            Toast(Resource.String.message_please_wait, ToastType.Info);
                        }
                        catch (Exception exx)
                        {
                            Crashes.TrackError(exx);
                        }
                        // Any exception here or above in this block shows its message as an error
                        // toast.
                        OpenATHM.ValidateData();
                    }
                    catch (Exception exx)
                    {
                        Toast(exx.Message, ToastType.Error);
                    }
                }
                else if (Helper.PerformPaypalPayment)
                {
                    try
                    {
                        // Flags switch even when no order was submitted; in that case nothing is
                        // launched.
                        Helper.PerformPaypalPayment = false;
                        Helper.PendingPaypalPayment = true;

                        // The URL carries the user id, order id and the three totals from the
                        // submitted order, plus the sandbox switch from the service state.
                        if (Helper.SubmittedOrder != null)
                        {
                            // The totals are formatted with the invariant culture, so the
                            // decimal separator is always a dot.
                            string url = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Order/PaypalExternal?userId={1}&id={2}&orderTotal={3}&productsTotal={4}&taxTotal={5}&useSandbox={6}",
                                "https://www.caldeto.example",
                                Helper._fenvolixService.CurrentState.Profile.Id,
                                Helper.SubmittedOrder.Id,
                                Helper.SubmittedOrder.OrderTotal,
                                Helper.SubmittedOrder.SubTotal,
                                Helper.SubmittedOrder.TaxTotal,
                                Helper._fenvolixService.CurrentState.UsePaypalSandbox);

                            // Opens the page in a Custom Tab. When the user leaves the tab and
                            // this activity comes back, OnResume runs again with the flags already
                            // switched.
                            CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder();
                            CustomTabsIntent intent = builder.Build();
                            intent.LaunchUrl(this, Android.Net.Uri.Parse(url));
                        }
                    }
                    catch (Exception exx)
                    {
                        View parrentGroup = LayoutInflater.Inflate(Resource.Layout.toast_layout, null);
                        Toast(exx.Message, ToastType.Error);
                        Crashes.TrackError(exx);
                    }
                }
                else if (Helper.PendingAthMovilPayment)
                {
                    // Second resume after an ATH Móvil hand-off: the flag is cleared and the user
                    // is pointed to their order history.
                    Helper.PendingAthMovilPayment = false;
                    Toast(Resource.String.message_check_history, ToastType.Info);
                }
                else if (!string.IsNullOrEmpty(Helper.Redirect) || General.PushRedirect != "-1")
                {
                    //if opened after redirect selfcheckout
                    if (General.PushRedirect != "-1")
                    {
                        // A push redirect takes priority over Helper.Redirect. "-1" marks that no
                        // push redirect is waiting, and it is reset so the push is handled once.
                        Helper.Redirect = General.PushRedirect;
                        General.PushRedirect = "-1";
                    }

                    // Copied and cleared first so each redirect is acted on only once, even if the
                    // target activity fails to start.
                    string redirect = Helper.Redirect;
                    Helper.Redirect = "";

                    // Checks run in order and the first match wins: "perishables" must match
                    // exactly, and the rest use Contains. Where an id is needed it is the text
                    // after the last '/'.
                    if (redirect == "perishables")
                    {
                        var intent = new Intent(this, typeof(PerishablesActivity));
                        StartActivity(intent);
                    }
                    else if (redirect.Contains("deli/letusknow"))
                    {
                        // For "deli/letusknow/123" the last segment gives orderId "123"; a
                        // trailing '/' would give an empty id.
                        string[] parsedUrl = redirect.Split('/');
                        string orderId = parsedUrl[parsedUrl.Length - 1];

                        var intent = new Intent(this, typeof(LetUsKnowActivity));
                        intent.PutExtra("OrderId", orderId);
                        StartActivity(intent);
                    }
                    else if (redirect.Contains("itemslist"))
                    {
                        // Runs as an async lambda on the UI thread so it can await the item load
                        // between the spinner calls.
                        RunOnUiThread(async () =>
                        {
                            string[] parsedUrl = redirect.Split('/');
                            // For ".../itemslist/a,b,c" the ids are "a", "b" and "c". The loaded
                            // items are passed to MenuActivity as JSON in the "Items" extra.
                            string itemIds = parsedUrl[parsedUrl.Length - 1];

                            StartLoading();

                            var items = await DataServices.GetItems(new List<string>(itemIds.Split(',')));

                            StopLoading();

                            var intent = new Intent(this, typeof(MenuActivity));
                            intent.PutExtra("Items", JsonConvert.SerializeObject(items));
                            StartActivity(intent);
                        });
                    }
                    else if (redirect.Contains("search"))
                    {
                        string[] parsedUrl = redirect.Split('/');
                        // The search term is the last path segment, passed on as it is without
                        // decoding.
                        string searchTerm = parsedUrl[parsedUrl.Length - 1];

                        var intent = new Intent(this, typeof(DepartmentsActivity));
                        intent.PutExtra("SearchTerm", searchTerm);
                        StartActivity(intent);
                    }
                    else if (redirect.Contains("checkout-payment"))
                    {
                        string[] parsedUrl = redirect.Split('/');
                        string orderId = parsedUrl[parsedUrl.Length - 1];

                        var intent = new Intent(this, typeof(SelfCheckoutActivity));
                        intent.PutExtra("orderId", orderId);
                        StartActivity(intent);
                    }
                    else if (redirect.Contains("split-ebt-payment"))
                    {
                        string[] parsedUrl = redirect.Split('/');
                        string orderId = parsedUrl[parsedUrl.Length - 1];

                        // Same target as checkout-payment, plus a "service" extra of "ebt".
                        var intent = new Intent(this, typeof(SelfCheckoutActivity));
                        intent.PutExtra("orderId", orderId);
                        intent.PutExtra("service", "ebt");
                        StartActivity(intent);
                    }
                    else
                    {
                        // Any other non-empty redirect opens the notifications screen.
                        var intent = new Intent(this, typeof(NotificationActivity));
                        StartActivity(intent);
                    }
                }

                // Checked on every resume, whichever branch ran above: the user must be
                // authenticated, the quarantine flag set and the plate type still NotSet.
                if (Helper._fenvolixService.IsAuthenticated 
                    && Helper._fenvolixService.CurrentState.QuarantineLicensePlatePopup
                    && Helper._fenvolixService.CurrentState.Profile.LicensePlateType == LicensePlateType.NotSet)
                {
                    ShowLicensePlatePopup();
                }

                // Three popup styles: full-page image, HTML body, or plain text. The popup is
                // cleared after being shown so it appears once.
                if (Helper.AfterOrderPopup != null)
                {
                    if (Helper.AfterOrderPopup.IsFullPageImagePopup)
                    {
                        ShowFullPageImagePopup(Helper.AfterOrderPopup.ImageUrl, Helper.AfterOrderPopup.ButtonColorHex, Helper.AfterOrderPopup.ButtonTextColorHex, Helper.AfterOrderPopup.ButtonText, Helper.AfterOrderPopup.ButtonAction);
                    }
                    else if (Helper.AfterOrderPopup.IsHtmlBody)
                    {
                        ShowFullPagePopupHtml(Helper.AfterOrderPopup.ImageUrl, Helper.AfterOrderPopup.Title, Helper.AfterOrderPopup.Description, Helper.AfterOrderPopup.Body, Helper.AfterOrderPopup.Opacity, Helper.AfterOrderPopup.ButtonText, Helper.AfterOrderPopup.ButtonAction);
                    }
                    else
                    {
                        ShowFullPagePopup(Helper.AfterOrderPopup.ImageUrl, Helper.AfterOrderPopup.Title, Helper.AfterOrderPopup.Description, Helper.AfterOrderPopup.Body, Helper.AfterOrderPopup.Opacity, Helper.AfterOrderPopup.ButtonText, Helper.AfterOrderPopup.ButtonAction);
                    }
                    Helper.AfterOrderPopup = null;
                }
            }
            catch (Exception exx)
            {
                // A throw anywhere above skips the remaining steps of this resume; the error is
                // only reported.
                Crashes.TrackError(exx);
            }
        }

        /// <summary>
        /// Builds the screen once per activity instance. All fields used by OnResume and
        /// CheckCloudCart are assigned here before SetUp runs at the end.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Inflated without a root and then added to the base class's ContentView. After
                // that, both FindViewById on the activity and on view can find its children.
                View view = LayoutInflater.Inflate(Resource.Layout.activity_start, null, false);
                ContentView.AddView(view);

                pendingOrderCardView = FindViewById<CardView>(Resource.Id.pendingOrderCardView);
                itemCountLabel = FindViewById<TextView>(Resource.Id.itemCountLabel);
                dateLabel = FindViewById<TextView>(Resource.Id.dateLabel);
                orderTotalLabel = FindViewById<TextView>(Resource.Id.orderTotalLabel);
                storeNameLabel = FindViewById<TextView>(Resource.Id.storeNameLabel);
                completeOrderButton = FindViewById<TextView>(Resource.Id.orderButton);
                // Uses pendingOrder as loaded by OnResume. If it is still null, reading its Id
                // throws, and the catch shows the exception text.
                completeOrderButton.Click += (sender, e) =>
                {
                    try
                    {
                        Helper.LastSelectedOrder = pendingOrder;

                        DataServices.RegisterInteraction(InteractionType.ClickedCompletePendingOrder, new Dictionary<string, string>() { { "OrderId", Helper.LastSelectedOrder.Id } });

                        // Eat-in orders awaiting payment go to self-checkout with their id. Every
                        // other pending order opens the order details screen after
                        // Helper.LastSelectedOrder has been set.
                        if (pendingOrder.Type == OrderType.EatIn && pendingOrder.Status == OrderStatus.PendingPayment)
                        {
                            var intent = new Intent(this, typeof(SelfCheckoutActivity));
                            intent.PutExtra("orderId", pendingOrder.Id);
                            StartActivity(intent);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(OrderDetailsActivity));
                            StartActivity(intent);
                        }
                    }
                    catch (Exception exx)
                    {
                        Toast(exx.ToString(), ToastType.Error);
                    }
                };

                DataServices.RegisterInteraction(InteractionType.StartActivity);

                storesCard = view.FindViewById<RelativeLayout>(Resource.Id.storesCard);
                storeName = view.FindViewById<TextView>(Resource.Id.storeName);
                favstoreLbl = view.FindViewById<TextView>(Resource.Id.favstoreLbl);

                // Same label logic as OnResume, so the label is correct before the first resume.
                if (Helper.FavoriteStore != null)
                {
                    storeName.Text = Helper.FavoriteStore.Name;
                    favstoreLbl.Visibility = ViewStates.Visible;
                }
                else
                {
                    storeName.SetText(Resource.String.choose_store);
                    favstoreLbl.Visibility = ViewStates.Invisible;
                }

                RelativeLayout pickupCard = view.FindViewById<RelativeLayout>(Resource.Id.pickupCard);
                RelativeLayout deliveryCard = view.FindViewById<RelativeLayout>(Resource.Id.deliveryCard);
                RelativeLayout assistanceCard = view.FindViewById<RelativeLayout>(Resource.Id.assistanceCard);
                RelativeLayout deliCard = view.FindViewById<RelativeLayout>(Resource.Id.deliCard);


                // The three small cards take a third of the width left after an 80-unit allowance,
                // and their height is a fifth of (width − 60). With ScreenWidth 1080 that gives
                // 330 wide by 204 high, in the pixels LayoutParameters use.
                deliveryCard.LayoutParameters.Width = (int)((MainApplication.ScreenWidth - 80) * 0.33);
                assistanceCard.LayoutParameters.Width = (int)((MainApplication.ScreenWidth - 80) * 0.33);
                deliCard.LayoutParameters.Width = (int)((MainApplication.ScreenWidth - 80) * 0.33);

                deliveryCard.LayoutParameters.Height = (int)((MainApplication.ScreenWidth - 60) * 0.2);
                assistanceCard.LayoutParameters.Height = (int)((MainApplication.ScreenWidth - 60) * 0.2);
                deliCard.LayoutParameters.Height = (int)((MainApplication.ScreenWidth - 60) * 0.2);

                RelativeLayout profileCard = view.FindViewById<RelativeLayout>(Resource.Id.profileCard);
                RelativeLayout snapbackCard = view.FindViewById<RelativeLayout>(Resource.Id.snapbackCard);
                RelativeLayout deliveriesCard = view.FindViewById<RelativeLayout>(Resource.Id.deliveriesCard);

                RelativeLayout pickerCard = view.FindViewById<RelativeLayout>(Resource.Id.pickerCard);
                RelativeLayout spaCard = view.FindViewById<RelativeLayout>(Resource.Id.spaCard);
                RelativeLayout globalAnalyticsCard = view.FindViewById<RelativeLayout>(Resource.Id.globalAnalyticsCard);
                RelativeLayout pushNotificationsCard = view.FindViewById<RelativeLayout>(Resource.Id.pushNotificationsCard);

                RelativeLayout paypalCard = view.FindViewById<RelativeLayout>(Resource.Id.paypalCard);
                RelativeLayout selfcheckoutCard = view.FindViewById<RelativeLayout>(Resource.Id.selfcheckoutCard);
                RelativeLayout editImageCard = view.FindViewById<RelativeLayout>(Resource.Id.editImageCard);


                // Heights are fractions of screen width, giving 324 for the stores card and 378
                // for the pickup card at 1080.
                storesCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.3);
                pickupCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);

                // Reloads businesses when the list is missing, empty or shorter than
                // Helper.TotalStores. It then makes sure the list is non-null before
                // StoresActivity opens.
                storesCard.Click += async (sender, e) =>
                {
                    StartLoading();

                    if (Helper.globalBusinessList == null || Helper.globalBusinessList.Count == 0 || Helper.globalBusinessList.Count < Helper.TotalStores)
                    {
                        await DataServices.LoadFastBusinesses();                        
                    }

                    if (Helper.globalBusinessList == null)
                    {
                        Helper.globalBusinessList = new ObservableCollection<PlainBusiness>();
                    }

                    StopLoading();

                    Intent newIntent = new Intent(this, typeof(StoresActivity));

                    if (Helper.FavoriteStore != null)
                    {
                        DataServices.RegisterInteraction(InteractionType.ClickedOnFavoriteStore);
                        // With a favorite set, StoresActivity is asked to show it via the
                        // "ShowFavStore" extra.
                        newIntent.PutExtra("ShowFavStore", true);
                    }
                    else
                    {
                        DataServices.RegisterInteraction(InteractionType.ClickedOnAvailableStores);
                    }

                    StartActivity(newIntent);
                };

                // The remaining cards share the 0.35 × ScreenWidth height.
                profileCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);
                snapbackCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);
                deliveriesCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);

                pickerCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);
                spaCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);
                globalAnalyticsCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);
                pushNotificationsCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);

                paypalCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);
                selfcheckoutCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);
                editImageCard.LayoutParameters.Height = (int)(MainApplication.ScreenWidth * 0.35);


                // Reloads businesses, then opens the store list with the Pickup filter passed as
                // the enum's name.
                deliveryCard.Click += async (sender, e) =>
                {
                    StartLoading();
                    await DataServices.LoadFastBusinesses();
                    StopLoading();

                    DataServices.RegisterInteraction(InteractionType.ClickedOnPickupCard);

                    Intent newIntent = new Intent(this, typeof(StoresActivity));
                    newIntent.PutExtra("Filter", StoresActivity.StoreFilter.Pickup.ToString());
                    this.StartActivity(newIntent);
                };

                // User locations are loaded first. LocationsActivity then opens as part of an
                // order, with the Stores redirect passed by enum name.
                assistanceCard.Click += async (sender, e) =>
                {
                    StartLoading();
                    await DataServices.GetUserLocations();
                    StopLoading();

                    DataServices.RegisterInteraction(InteractionType.ClickedOnDeliveryCard);

                    Intent newIntent = new Intent(this, typeof(LocationsActivity));
                    newIntent.PutExtra("PartOfOrder", true);
                    newIntent.PutExtra("Redirect", LocationsActivity.Redirect.Stores.ToString());
                    this.StartActivity(newIntent);
                };

                // Same flow as above, but with the Deli filter.
                deliCard.Click += async (sender, e) =>
                {
                    StartLoading();
                    await DataServices.LoadFastBusinesses();
                    StopLoading();

                    DataServices.RegisterInteraction(InteractionType.ClickedOnPickupCard);

                    Intent newIntent = new Intent(this, typeof(StoresActivity));
                    newIntent.PutExtra("Filter", StoresActivity.StoreFilter.Deli.ToString());
                    this.StartActivity(newIntent);
                };

                // Only opens DeliveryCoverageActivity when geolocation is both available and
                // enabled; otherwise it shows an error toast and returns.
                pickupCard.Click += (sender, e) =>
                {
                    //New implementation geo user has to press button
                    var locator = Geolocation.CrossGeolocator.Current;
                    if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                    {
                        Toast(Resource.String.geo_not_available, ToastType.Error);
                        return;
                    }

                    DataServices.RegisterInteraction(InteractionType.DeliveryCoverageClicked);

                    Intent intent = new Intent(this, typeof(DeliveryCoverageActivity));
                    this.StartActivity(intent);
                };

                profileCard.Click += (sender, e) =>
                {
                    DataServices.RegisterInteraction(InteractionType.EnteredProfile);

                    Intent newIntent = new Intent(this, typeof(ProfileActivity));
                    this.StartActivity(newIntent);
                };

                snapbackCard.Click += (sender, e) =>
                {
                    Intent newIntent = new Intent(this, typeof(EbtOrdersActivity));
                    this.StartActivity(newIntent);
                };

                deliveriesCard.Click += (sender, e) =>
                {
                    Intent newIntent = new Intent(this, typeof(DeliveriesActivity));
                    this.StartActivity(newIntent);
                };

                // Business profiles are loaded first. With more than one, the user picks a store
                // from the Picker-filtered list; with zero or one, PickerActivity opens directly
                // for the profile's ManagedBusinessId.
                pickerCard.Click += async (sender, e) =>
                {
                    StartLoading();
                    await DataServices.GetBusinessProfiles();
                    StopLoading();

                    if (Helper.globalBusinessProfiles.Count > 1)
                    {
                        StartLoading();
                        await DataServices.LoadFastBusinesses();
                        StopLoading();

                        Intent newIntent = new Intent(this, typeof(StoresActivity));
                        newIntent.PutExtra("Filter", StoresActivity.StoreFilter.Picker.ToString());
                        this.StartActivity(newIntent);
                    }
                    else
                    {
                        Intent newIntent = new Intent(this, typeof(PickerActivity));
                        newIntent.PutExtra("StoreId", Helper._fenvolixService.CurrentState.Profile.ManagedBusinessId);
                        this.StartActivity(newIntent);
                    }
                };

                // Loads business profiles before opening the analytics screen.
                spaCard.Click += async (sender, e) =>
                {
                    StartLoading();
                    await DataServices.GetBusinessProfiles();
                    StopLoading();

                    Intent newIntent = new Intent(this, typeof(StoreAnalyticsActivity));
                    this.StartActivity(newIntent);
                };

                globalAnalyticsCard.Click += (sender, e) =>
                {
                    Intent newIntent = new Intent(this, typeof(GlobalAnalyticsActivity));
                    this.StartActivity(newIntent);
                };

                pushNotificationsCard.Click += (sender, e) =>
                {
                    Intent newIntent = new Intent(this, typeof(PushNotificationsActivity));
                    this.StartActivity(newIntent);
                };


                // Builds the same PayPal URL format as OnResume, but from a new Order with
                // OrderTotal set to 1. The other fields keep whatever the Order constructor sets.
                paypalCard.Click += (sender, e) =>
                {
                    Order order = new Order();
                    order.OrderTotal = 1;

                    string url = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}/Order/PaypalExternal?userId={1}&id={2}&orderTotal={3}&productsTotal={4}&taxTotal={5}&useSandbox={6}",
                                "https://www.caldeto.example",
                                Helper._fenvolixService.CurrentState.Profile.Id,
                                order.Id,
                                order.OrderTotal,
                                order.SubTotal,
                                order.TaxTotal,
                                Helper._fenvolixService.CurrentState.UsePaypalSandbox);

                    CustomTabsIntent.Builder builder = new CustomTabsIntent.Builder();
                    CustomTabsIntent intent = builder.Build();
                    intent.LaunchUrl(this, Android.Net.Uri.Parse(url));
                };

                // Asks for an image URL and then a button action, and shows a full-page image
                // popup with a black button and white text. Cancelling the first prompt shows
                // nothing; cancelling the second leaves the action empty.
                editImageCard.Click += async (sender, e) =>
                {
                    PromptResult resultImageUrl = await UserDialogs.Instance.PromptAsync("Enter image url");
                    {
                        if (resultImageUrl.Ok)
                        {
                            PromptResult resultAction= await UserDialogs.Instance.PromptAsync("Enter button action");
                            ShowFullPageImagePopup(resultImageUrl.Text, "#000000", "#ffffff", "Button Action", (resultAction.Ok ? resultAction.Text : ""));
                        }
                    }
                };

                // Opens self-checkout with the fixed order id "abc".
                selfcheckoutCard.Click += async (sender, e) =>
                {
                    Intent newIntent = new Intent(this, typeof(SelfCheckoutActivity));
                    newIntent.PutExtra("orderId", "abc");
                    this.StartActivity(newIntent);
                };


                // Replaces a null role list with an empty one before the HasRole checks below.
                if (Helper._fenvolixService.CurrentState.Profile.Roles == null)
                {
                    Helper._fenvolixService.CurrentState.Profile.Roles = new List<string>();
                }

                // These checks only make cards visible; a card without a matching role keeps the
                // visibility set in the layout. The deliveries card also appears for users with an
                // active delivery profile.
                if (Helper._fenvolixService.CurrentState.Profile.HasRole(UserRole.PickerAdministrator))
                {
                    pickerCard.Visibility = ViewStates.Visible;
                }
                if (Helper._fenvolixService.CurrentState.Profile.HasRole(UserRole.SNAPAdministrator))
                {
                    snapbackCard.Visibility = ViewStates.Visible;
                }
                if (Helper._fenvolixService.CurrentState.Profile.HasActiveDeliveryProfile || Helper._fenvolixService.CurrentState.Profile.HasRole(UserRole.DeliveryAdministrator))
                {
                    deliveriesCard.Visibility = ViewStates.Visible;
                }

                if (Helper._fenvolixService.CurrentState.Profile.HasRole(UserRole.SPAAdministrator))
                {
                    spaCard.Visibility = ViewStates.Visible;
                }

                if (Helper._fenvolixService.CurrentState.Profile.HasRole(UserRole.ChangeLog))
                {
                    globalAnalyticsCard.Visibility = ViewStates.Visible;
                }

                // Four extra cards are revealed only when the profile email equals one of two
                // fixed addresses.
                if (Helper._fenvolixService.CurrentState.Profile.Email == "qa.tester@company.example"
                    || Helper._fenvolixService.CurrentState.Profile.Email == "sandbox.user@mail.example")
                {
                    pushNotificationsCard.Visibility = ViewStates.Visible;
                    paypalCard.Visibility = ViewStates.Visible;
                    selfcheckoutCard.Visibility = ViewStates.Visible;
                    editImageCard.Visibility = ViewStates.Visible;
                }

                // Two lists of info cards; neither takes part in nested scrolling.
                RecyclerView infocardsRecyclerview = view.FindViewById<RecyclerView>(Resource.Id.infocardsRecyclerview);
                RecyclerView rv_newinfocards = view.FindViewById<RecyclerView>(Resource.Id.rv_newinfocards);

                infocardsRecyclerview.NestedScrollingEnabled = false;
                rv_newinfocards.NestedScrollingEnabled = false;

                // Cards with Prioritize go to infocardsRecyclerview and the rest to
                // rv_newinfocards. Each group is sorted by ascending Ordering, so orderings 3 and
                // 1 show as 1 then 3; both lists use vertical layouts.
                List<CardObject> verticalCards = Helper.Cards.Where(c => c.Prioritize).ToList();
                List<CardObject> horizontalCards = Helper.Cards.Where(c => !c.Prioritize).ToList();

                // An empty group leaves its RecyclerView with no layout manager or adapter.
                if (verticalCards.Count > 0)
                {
                    verticalCards = verticalCards.OrderBy(arg => arg.Ordering).ToList();
                    var layoutManagerToday = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
                    infocardsRecyclerview.SetLayoutManager(layoutManagerToday);

                    InfoCardAdapter adapter = new InfoCardAdapter(this, new ObservableCollection<CardObject>(verticalCards));
                    infocardsRecyclerview.SetAdapter(adapter);
                }

                if (horizontalCards.Count > 0)
                {
                    horizontalCards = horizontalCards.OrderBy(arg => arg.Ordering).ToList();
                    var layoutManagerToday = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
                    rv_newinfocards.SetLayoutManager(layoutManagerToday);

                    InfoCardAdapter adapter = new InfoCardAdapter(this, new ObservableCollection<CardObject>(horizontalCards));
                    rv_newinfocards.SetAdapter(adapter);
                }

                // Called last, so the cloud-cart dialog can only appear after the views and
                // handlers exist.
                SetUp();
            }
            catch (Exception ex)
            {
                // A failure above skips everything after it, including SetUp, and is only
                // reported.
                Crashes.TrackError(ex);
            }
        }
    }
}
