/*
 * Slides the bottom bar and its floating button in and out, and handles several popups: a
 * confirmation for switching an order between delivery and pickup, adding the pending menu item to
 * the cart, clearing the cart, and a full-page popup showing either text or HTML with an optional
 * action button. State is shared through static Helper fields (OrderItem, LastSelectedMenuItem,
 * globalCartItemsList, finalOrder) and through activity fields such as isbarHidden, _toType and
 * _fullPageAction. InitOrderItem has to build Helper.OrderItem before AddToCart reads it, and
 * AddToCart calls InitOrderItem again afterwards to reset the pending item. Each popup slides up
 * by animating its y from the screen height to 0, and slides back down the same way.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Browser.CustomTabs;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Client.Services;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.User;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities
{
    public partial class SyvatorActivity : BaseActivity
    {
        /// <summary>
        /// Brings the bottom bar and the floating button back on screen, but only when isbarHidden
        /// says they are hidden. Any exception is swallowed, so a failed animation leaves the views
        /// where they were.
        /// </summary>
        public void ShowBottomBarView()
        {
            try
            {
                // Returning early keeps repeated calls from restarting the slide-in from below the
                // screen.
                if (!isbarHidden)
                    return;
                var displaymetrics = Resources.DisplayMetrics;
                // Both views start just below the screen and end resting on its bottom edge. With
                // ScreenHeight 2000 and a bar height of 120, the bar moves from y 2000 to 1880
                // over 800 ms, while the button finishes slightly sooner at 750 ms.
                var objectAnimator = ObjectAnimator.OfFloat(bottomBar, "y", MainApplication.ScreenHeight, MainApplication.ScreenHeight - bottomBar.Height);
                var econoanimator = ObjectAnimator.OfFloat(syvatorButton, "y", MainApplication.ScreenHeight, MainApplication.ScreenHeight - syvatorButton.Height);
                objectAnimator.SetDuration(800);
                objectAnimator.Start();
                econoanimator.SetDuration(750);
                econoanimator.Start();
                // The flag is cleared only after both animations have started, so an exception
                // earlier on leaves it true and the next call tries again.
                isbarHidden = false;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Mirrors ShowBottomBarView, sliding both views from resting on the bottom edge to just
        /// below the screen. It does nothing when isbarHidden is already set.
        /// </summary>
        public void HideBottomBarView()
        {
            try
            {
                if (isbarHidden)
                    return;

                // Unlike ShowBottomBarView, the flag is set before animating, so a failure in the
                // animation setup still leaves the bar treated as hidden.
                isbarHidden = true;
                var displaymetrics = Resources.DisplayMetrics;
                var objectAnimator = ObjectAnimator.OfFloat(bottomBar, "y", MainApplication.ScreenHeight - bottomBar.Height, MainApplication.ScreenHeight);
                var econoanimator = ObjectAnimator.OfFloat(syvatorButton, "y", MainApplication.ScreenHeight - syvatorButton.Height, MainApplication.ScreenHeight);
                objectAnimator.SetDuration(800);
                objectAnimator.Start();
                econoanimator.SetDuration(750);
                econoanimator.Start();
            }
            catch
            {

            }

        }

        #region Change Service
        /// <summary>
        /// Looks up the popup views and attaches their handlers only on the first call, while
        /// ChangeServicePopup is still null, so each handler is registered once. Because those
        /// handlers are created once, they read the _toType field instead of the toType parameter,
        /// which they would otherwise capture from the first call forever.
        /// </summary>
        private void ShowChangePopup(OrderType toType)
        {
            HideSoftKeyboard();
            if (ChangeServicePopup == null)
            {
                ChangeServiceWhiteBackgroundPopup = FindViewById<LinearLayout>(Resource.Id.ChangeServiceWhiteBackgroundPopup);
                // The empty handler makes the white card clickable, so taps on the card are
                // consumed there and do not reach the outer popup, which closes on click.
                ChangeServiceWhiteBackgroundPopup.Click += delegate
                {

                };
                ChangeServicePopup = FindViewById<RelativeLayout>(Resource.Id.ChangeServicePopup);
                CloseChangeServiceView = FindViewById<TextView>(Resource.Id.CloseChangeServiceView);
                ConfirmChangeServiceButton = FindViewById<Button>(Resource.Id.ConfirmChangeServiceButton);
                CloseChangeServiceButton = FindViewById<Button>(Resource.Id.CloseChangeServiceButton);

                // Tapping the dimmed area around the card, the close text or the close button all
                // dismiss the popup without changing the order.
                ChangeServicePopup.Click += delegate
                {
                    HideChangePopup();
                };

                CloseChangeServiceView.Click += delegate
                {
                    HideChangePopup();
                };

                CloseChangeServiceButton.Click += delegate
                {
                    HideChangePopup();
                };

                // Confirming closes both the popup and the cart before acting on the chosen type.
                ConfirmChangeServiceButton.Click += async delegate
                {
                    HideChangePopup();
                    HideCart();
                    // For delivery, it refreshes the user's locations for the first location of
                    // the last selected business, showing a loading indicator meanwhile. It then
                    // opens LocationsActivity with Redirect set to Change and PartOfOrder set to
                    // true. Locations[0] assumes the business has at least one location.
                    if (_toType == OrderType.Delivery)
                    {
                        DataServices.RegisterInteraction(CaldeTo.Core.Client.Enums.InteractionType.ChangeOrderToDelivery);
                        StartLoading();
                        await DataServices.GetUserLocations(true, Helper.LastSelectedBusiness.Locations[0].Id);
                        StopLoading();
                        var i = new Intent(this, typeof(LocationsActivity));
                        i.PutExtra("Redirect", LocationsActivity.Redirect.Change.ToString());
                        i.PutExtra("PartOfOrder", true);
                        StartActivity(i);
                    }
                    else
                    {
                        // Any type other than Delivery is applied to the final order here. The
                        // delivery-specific fields (delivery total, minimum bypass, reference
                        // order and delivery location) are reset before the cart is shown again.
                        DataServices.RegisterInteraction(Core.Client.Enums.InteractionType.ChangeOrderToPickup);
                        //UpdateCart
                        Helper.finalOrder.Type = _toType;
                        Helper.finalOrder.DeliveryTotal = 0;
                        Helper.finalOrder.ForceBypassMinimum = false;
                        Helper.finalOrder.ReferenceOrderId = string.Empty;
                        Helper.finalOrder.DeliveryLocationId = "";
                        //Show cart again
                        await ShowCart();
                    }
                };
            }
            // Kept in the field so the handlers bound on the first call see the type requested by
            // this call.
            _toType = toType;
            // Pickup selects the changeServiceConfirmDelivery string, and every other type selects
            // changeServiceConfirm.
            ConfirmChangeServiceButton.Text = Resources.GetString(toType == OrderType.Pickup ? Resource.String.changeServiceConfirmDelivery : Resource.String.changeServiceConfirm);

            var displaymetrics = Resources.DisplayMetrics;
            // The popup slides up from the bottom over 200 ms. It is made visible right after the
            // animation starts, so it appears already in motion.
            var objectAnimator = ObjectAnimator.OfFloat(ChangeServicePopup, "y", MainApplication.ScreenHeight, 0);
            objectAnimator.SetDuration(200);
            objectAnimator.Start();
            ChangeServicePopup.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Slides the change-service popup down over 200 ms. It is marked Gone only in
        /// AnimationEnd, so it stays visible for the whole slide.
        /// </summary>
        private void HideChangePopup()
        {
            var displaymetrics = Resources.DisplayMetrics;
            var objectAnimator = ObjectAnimator.OfFloat(ChangeServicePopup, "y", 0, MainApplication.ScreenHeight);
            objectAnimator.SetDuration(200);
            objectAnimator.AnimationEnd += delegate
            {
                ChangeServicePopup.Visibility = ViewStates.Gone;
            };
            objectAnimator.Start();
        }
        #endregion

        #region Add Item Popup

        /// <summary>
        /// Replaces Helper.OrderItem with a new item copied from the given menu item, taking the
        /// price from the first entry of ItemPricings. Prices are rounded to 2 places with midpoint
        /// away from zero, so 2.345 becomes 2.35. Amount is not set here. Any exception is
        /// swallowed, which can leave a partly filled item.
        /// </summary>
        public void InitOrderItem(Core.Client.Models.MenuItem item)
        {
            try
            {
                // Stored so that AddToCart and other code can rebuild the pending item from the
                // same menu item.
                Helper.LastSelectedMenuItem = item;

                Helper.OrderItem = new OrderItemModel();
                Helper.OrderItem.StepAmount = Helper.LastSelectedMenuItem.StepAmount;
                Helper.OrderItem.ItemId = Helper.LastSelectedMenuItem.Id;
                Helper.OrderItem.Name = Helper.LastSelectedMenuItem.Name;
                Helper.OrderItem.isEBT = Helper.LastSelectedMenuItem.isEBT;
                Helper.OrderItem.MinQuantity = Helper.LastSelectedMenuItem.MinQuantity;
                Helper.OrderItem.MaxQuantity = Helper.LastSelectedMenuItem.MaxQuantity;
                Helper.OrderItem.Description = Helper.LastSelectedMenuItem.Description;
                Helper.OrderItem.TaxRule = Helper.LastSelectedMenuItem.TaxRule;
                Helper.OrderItem.IsAlcoholicBeverage = Helper.LastSelectedMenuItem.IsAlcoholicBeverage;
                Helper.OrderItem.RequiresId = Helper.LastSelectedMenuItem.RequiresId;
                Helper.OrderItem.ItemImage = Helper.LastSelectedMenuItem.ImageUrl;
                Helper.OrderItem.Brand = Helper.LastSelectedMenuItem.Brand;
                Helper.OrderItem.AltPrice = this._useAltPrice;
                Helper.OrderItem.StateTaxPct = Helper.LastSelectedMenuItem.StateTaxPct;
                Helper.OrderItem.MunTaxPct = Helper.LastSelectedMenuItem.MunTaxPct;
                // The alternate price path uses AltPrice and forces WeightType to 0. A
                // random-weight item gets the LB descriptor, and PriceWithTax is left unset.
                if (_useAltPrice)
                {
                    Helper.OrderItem.Price = Math.Round(Convert.ToDecimal(Helper.LastSelectedMenuItem.ItemPricings[0].AltPrice), 2, MidpointRounding.AwayFromZero);
                    Helper.OrderItem.WeightType = 0;
                    if (Helper.LastSelectedMenuItem.HasRandomWeight)
                    {
                        Helper.OrderItem.WeightDescriptor = RandomWeightType.LB.ToString();
                    }
                    else
                    {
                        Helper.OrderItem.WeightDescriptor = string.Empty;
                    }
                    Helper.OrderItem.HasRandomWeight = Helper.LastSelectedMenuItem.HasRandomWeight;
                }
                else
                {
                    // The regular path also copies PriceWithTax and the item's own WeightType,
                    // whose name becomes the descriptor for random-weight items.
                    Helper.OrderItem.Price = Math.Round(Convert.ToDecimal(Helper.LastSelectedMenuItem.ItemPricings[0].Price), 2, MidpointRounding.AwayFromZero);
                    Helper.OrderItem.PriceWithTax = Math.Round(Helper.LastSelectedMenuItem.ItemPricings[0].PriceWithTax, 2, MidpointRounding.AwayFromZero);
                    Helper.OrderItem.WeightType = Helper.LastSelectedMenuItem.WeightType;
                    if (Helper.LastSelectedMenuItem.HasRandomWeight)
                    {
                        Helper.OrderItem.WeightDescriptor = Helper.LastSelectedMenuItem.WeightType.ToString();
                    }
                    else
                    {
                        Helper.OrderItem.WeightDescriptor = string.Empty;
                    }
                    Helper.OrderItem.HasRandomWeight = Helper.LastSelectedMenuItem.HasRandomWeight;
                }
                Helper.OrderItem.MaxQuantity = Helper.LastSelectedMenuItem.MaxQuantity;
                // The business id comes from Helper.orderingBusinessId, not from the menu item.
                Helper.OrderItem.BusinessId = Helper.orderingBusinessId;
                Helper.OrderItem.PriceDescription = Helper.LastSelectedMenuItem.ItemPricings[0].InternalDescription;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Puts the pending Helper.OrderItem into the local cart, then mirrors the addition to the
        /// remote cart on a background task. The toast, badge update, popup close and reset all run
        /// right away, without waiting for that task to finish.
        /// </summary>
        protected void AddToCart()
        {
            try
            {
                // These values are captured before the background task starts, because
                // InitOrderItem at the end replaces Helper.OrderItem. The task uses only these
                // locals.
                var addedAmount = Helper.OrderItem.Amount;
                var addedMenuItem = Helper.LastSelectedMenuItem;
                var addedBusiness = Helper.LastSelectedBusiness;

                var existingItem = Helper.globalCartItemsList.Where(i => i.ItemId == Helper.OrderItem.ItemId).FirstOrDefault();
                // A line is merged with an existing one by ItemId, except for random-weight items,
                // which are always added as separate lines even when the same item is already in
                // the cart.
                if (existingItem == null || Helper.LastSelectedMenuItem.HasRandomWeight)
                {
                    // Tax is rounded to 2 places on amount times price. For example, with Amount
                    // 2, Price 3.50 and MunTaxPct 0.01, the municipal tax is 7.00 × 0.01 = 0.07.
                    // Both computes the municipal and state taxes separately on the same base.
                    if (Helper.OrderItem.TaxRule == ApplicableTax.Both)
                    {
                        Helper.OrderItem.MunicipalTax = Math.Round(Helper.OrderItem.Amount * Helper.OrderItem.Price * (decimal)Helper.OrderItem.MunTaxPct, 2, MidpointRounding.AwayFromZero);
                        Helper.OrderItem.StateTax = Math.Round(Helper.OrderItem.Amount * Helper.OrderItem.Price * (decimal)Helper.OrderItem.StateTaxPct, 2, MidpointRounding.AwayFromZero);
                    }
                    else if (Helper.OrderItem.TaxRule == ApplicableTax.Municipal)
                    {
                        Helper.OrderItem.MunicipalTax = Math.Round(Helper.OrderItem.Amount * Helper.OrderItem.Price * (decimal)Helper.OrderItem.MunTaxPct, 2, MidpointRounding.AwayFromZero);
                    }
                    else if (Helper.OrderItem.TaxRule == ApplicableTax.State)
                    {
                        Helper.OrderItem.StateTax = Math.Round(Helper.OrderItem.Amount * Helper.OrderItem.Price * (decimal)Helper.OrderItem.StateTaxPct, 2, MidpointRounding.AwayFromZero);
                    }
                    // If the business has no first location, the exception is swallowed and
                    // AcceptsSubstitute keeps its default value.
                    try
                    {
                        Helper.OrderItem.AcceptsSubstitute = Helper.LastSelectedBusiness.Locations[0].SubsSelectedByDefault;
                    }
                    catch (Exception)
                    {
                    }
                    // The OrderItem instance itself goes into the list. The later InitOrderItem
                    // assigns a new instance, so the next pending item does not share this cart
                    // line.
                    Helper.globalCartItemsList.Add(Helper.OrderItem);
                }
                else
                {
                    // For a merged line, only the quantity grows, by the newly added amount.
                    existingItem.Amount += Helper.OrderItem.Amount;
                }

                // The task is fire-and-forget: nothing awaits it, and any exception is handled
                // inside it.
                _ = Task.Run(async delegate
                {
                    var amount = addedAmount;
                    var i = new MenuItemInteraction
                    {
                        Type = InteractionType.AddToCart,
                        MenuItemId = addedMenuItem.Id
                    };
                    try
                    {
                        // When there is no network, the interaction and the remote cart call are
                        // skipped, but the cart is still saved locally below.
                        if (General.IsNetworkPresent())
                        {
                            await Helper._fenvolixService.SendAsync(new CreateMenuItemInteractionRequest(i));

                            //Add item to cart
                            var response = await Helper._fenvolixService.SendAsync(new AddCloudCartItemRequest(addedBusiness.Id, addedMenuItem.Id, amount));
                            var error = "";

                            // Analytics has its own try, so a logging failure is swallowed and
                            // does not reach the outer Crashes.TrackError.
                            try
                            {
                                var fbLogger = Xamarin.Facebook.AppEvents.AppEventsLogger.NewLogger(this);
                                var parameters = new Bundle();
                                parameters.PutString("ItemId", addedMenuItem.Id);
                                parameters.PutString("StoreId", addedBusiness.Id);
                                parameters.PutString("UserId", Helper._fenvolixService.CurrentState.Profile.Id);
                                // ItemName joins the brand, name and description, separated by
                                // single spaces.
                                parameters.PutString("ItemName", addedMenuItem.Brand + " " + addedMenuItem.Name + " " + addedMenuItem.Description);
                                parameters.PutString("StoreName", addedBusiness.Name);
                                fbLogger.LogEvent("fb_mobile_add_to_cart", parameters);
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        // A failed remote call is reported to App Center, and execution continues
                        // on to save the cart.
                        Crashes.TrackError(e);
                    }
                    // The local cart is saved on the background thread in every path, after any
                    // remote calls.
                    General.SaveCart();
                });

                Toast(Resource.String.itemAdded, ToastType.Success);
                HandleCartBadge();

                HideAddPopup();
                // Rebuilds a fresh pending item for the same menu item, so the add popup can be
                // used again right away.
                InitOrderItem(Helper.LastSelectedMenuItem);
            }
            catch (Exception e)
            {
                // Failures in the local cart update are reported and shown to the user as an error
                // toast.
                Crashes.TrackError(e);
                Toast(Resource.String.errorOccurred, ToastType.Error);
            }

        }
        #endregion

        #region Cart popup

        /// <summary>
        /// Asks for confirmation with a two-item dialog, where index 0 is cancel and index 1 is
        /// clear. Choosing cancel does nothing.
        /// </summary>
        private void HandleClearCart()
        {
            AlertDialog.Builder alertDiag = new AlertDialog.Builder(this);
            TextView tv = new TextView(this);
            tv.SetTypeface(tv.Typeface, TypefaceStyle.Bold);
            tv.SetTextSize(ComplexUnitType.Sp, 18);
            tv.SetPadding(10, 10, 10, 10);
            tv.Text = this.Resources.GetString(Resource.String.clearCart_Text);
            alertDiag.SetCustomTitle(tv);

            alertDiag.SetItems(new[]
               {
                   this.Resources.GetString(Resource.String.cancel),
                   this.Resources.GetString(Resource.String.clear)
           }, async (sender2, e2) =>
           {

               // Clearing empties the in-memory list right away, then clears the stored cart and
               // the remote cart on a background task that nothing awaits. The totals and the list
               // adapter are refreshed on the UI thread without waiting for that task.
               if (e2.Which == 1)
               {
                   Helper.globalCartItemsList.Clear();
                   _ = Task.Run(async delegate
                   {
                       General.ClearCart();
                       await Helper._fenvolixService.SendAsync(new ClearCloudCartRequest());
                   });
                   UpdateCartTotals();
                   CartItemsAdapter.NotifyDataSetChanged();
               }
           });

            alertDiag.Create().Show();

        }



        #endregion

        #region Full Page Popup

        /// <summary>
        /// Slides the full-page popup down over 200 ms, setting it to Gone only once the animation
        /// ends.
        /// </summary>
        public void HideFullPagePopup()
        {
            var displaymetrics = Resources.DisplayMetrics;
            var objectAnimator = ObjectAnimator.OfFloat(FullPagePopup, "y", 0, MainApplication.ScreenHeight);
            objectAnimator.SetDuration(200);
            objectAnimator.AnimationEnd += delegate
            {
                FullPagePopup.Visibility = ViewStates.Gone;
            };
            objectAnimator.Start();
        }

        /// <summary>
        /// Shows the text variant with a drawable image: the scroll view is shown and the web view
        /// is hidden. The decimal opacity is converted to a float Alpha for the overlay view, so
        /// 0.6 becomes 0.6f.
        /// </summary>
        public void ShowFullPagePopup(int imageResource, string title, string description, string body, decimal opacity, string actionName = "", string action = "")
        {
            HideSoftKeyboard();
            FullPageScrollView.Visibility = ViewStates.Visible;
            FullPageWebView.Visibility = ViewStates.Gone;
            FullPagePopupImage.SetImageResource(imageResource);
            FullPagePopupTitle.Text = title;
            FullPagePopupDescription.Text = description;
            FullPagePopupBody.Text = body;
            this.FullpagePopupImageOpacity.Alpha = (float)opacity;

            // _fullPageAction is replaced only when an action is given. With no action the button
            // is hidden, but the previous delegate stays assigned.
            if (!string.IsNullOrEmpty(action))
            {
                FullPageActionButton.Visibility = ViewStates.Visible;
                FullPageActionButton.Text = actionName;

                _fullPageAction = () =>
                {
                    // A link action opens the text after the first "?url=" in a Custom Tab. The
                    // Split takes only the part up to any second "?url=".
                    if (action.Contains("openlink?url"))
                    {
                        var url = action.Split("?url=")[1];
                        var builder = new CustomTabsIntent.Builder();
                        var customTabsIntent = builder.Build();
                        customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
                        return;
                    }
                    else if (action.Contains("copy?text="))
                    {
                        var text = action.Split("?text=")[1];
                        var clipboardManager = (ClipboardManager)GetSystemService(ClipboardService);
                        ClipData clip;
                        clip = ClipData.NewPlainText("Source Text", text);
                        clipboardManager.PrimaryClip = clip;
                        Toast(Resource.String.copiedToClipboard, ToastType.Info);
                    }
                };
            }
            else
            {
                FullPageActionButton.Visibility = ViewStates.Gone;
            }

            // Slides up from below the screen over 200 ms, and is made visible just after the
            // animation starts.
            var displaymetrics = Resources.DisplayMetrics;
            var animator = ObjectAnimator.OfFloat(FullPagePopup, "y", MainApplication.ScreenHeight, 0);
            animator.SetDuration(200);
            animator.Start();
            FullPagePopup.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Same as the drawable overload, except the image is loaded from imageUrl through
        /// FFImageLoading. The load finishes asynchronously, so the popup can appear before the
        /// image does.
        /// </summary>
        public void ShowFullPagePopup(string imageUrl, string title, string description, string body, decimal opacity, string actionName = "", string action = "")
        {
            HideSoftKeyboard();
            FullPageScrollView.Visibility = ViewStates.Visible;
            FullPageWebView.Visibility = ViewStates.Gone;
            ImageService.Instance.LoadUrl(imageUrl).Into(FullPagePopupImage);
            FullPagePopupTitle.Text = title;
            FullPagePopupDescription.Text = description;
            FullPagePopupBody.Text = body;
            this.FullpagePopupImageOpacity.Alpha = (float)opacity;

            if (!string.IsNullOrEmpty(action))
            {
                FullPageActionButton.Visibility = ViewStates.Visible;
                FullPageActionButton.Text = actionName;

                _fullPageAction = () =>
                {
                    if (action.Contains("openlink?url"))
                    {
                        var url = action.Split("?url=")[1];
                        var builder = new CustomTabsIntent.Builder();
                        var customTabsIntent = builder.Build();
                        customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
                        return;
                    }
                    else if (action.Contains("copy?text="))
                    {
                        var text = action.Split("?text=")[1];
                        var clipboardManager = (ClipboardManager)GetSystemService(ClipboardService);
                        ClipData clip;
                        clip = ClipData.NewPlainText("Source Text", text);
                        clipboardManager.PrimaryClip = clip;
                        Toast(Resource.String.copiedToClipboard, ToastType.Info);
                    }
                };
            }
            else
            {
                FullPageActionButton.Visibility = ViewStates.Gone;
            }

            var displaymetrics = Resources.DisplayMetrics;
            var animator = ObjectAnimator.OfFloat(FullPagePopup, "y", MainApplication.ScreenHeight, 0);
            animator.SetDuration(200);
            animator.Start();
            FullPagePopup.Visibility = ViewStates.Visible;
        }


        /// <summary>
        /// HTML variant: the web view is shown in place of the scroll view, and the plain body text
        /// is cleared. The image, title, description, opacity and action work the same way as in
        /// the text variants.
        /// </summary>
        public void ShowFullPagePopupHtml(int imageResource, string title, string description, string html, decimal opacity, string actionName = "", string action = "")
        {
            HideSoftKeyboard();
            FullPageWebView.Visibility = ViewStates.Visible;
            FullPageScrollView.Visibility = ViewStates.Gone;
            FullPagePopupImage.SetImageResource(imageResource);
            FullPagePopupTitle.Text = title;
            FullPagePopupDescription.Text = description;
            FullPagePopupBody.Text = "";
            // The HTML string is passed directly as the page content, with the MIME type text/html
            // and UTF-8 encoding.
            FullPageWebView.LoadData(html, "text/html", "UTF-8");
            this.FullpagePopupImageOpacity.Alpha = (float)opacity;

            if (!string.IsNullOrEmpty(action))
            {
                FullPageActionButton.Visibility = ViewStates.Visible;
                FullPageActionButton.Text = actionName;

                _fullPageAction = () =>
                {
                    if (action.Contains("openlink?url"))
                    {
                        var url = action.Split("?url=")[1];
                        var builder = new CustomTabsIntent.Builder();
                        var customTabsIntent = builder.Build();
                        customTabsIntent.LaunchUrl(this, Android.Net.Uri.Parse(url));
                        return;
                    }
                    else if (action.Contains("copy?text="))
                    {
                        var text = action.Split("?text=")[1];
                        var clipboardManager = (ClipboardManager)GetSystemService(ClipboardService);
                        ClipData clip;
                        clip = ClipData.NewPlainText("Source Text", text);
                        clipboardManager.PrimaryClip = clip;
                        Toast(Resource.String.copiedToClipboard, ToastType.Info);
                    }
                };
            }
            else
            {
                FullPageActionButton.Visibility = ViewStates.Gone;
            }

            var displaymetrics = Resources.DisplayMetrics;
            // The slide-up matches the other variants: from ScreenHeight to 0 over 200 ms, then
            // made visible.
            var animator = ObjectAnimator.OfFloat(FullPagePopup, "y", MainApplication.ScreenHeight, 0);
            animator.SetDuration(200);
            animator.Start();
            FullPagePopup.Visibility = ViewStates.Visible;
        }

        #endregion
    }
}
