using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace CaldeTo.Droid.Helpers
{
    /// <summary>
    /// App-wide helpers: custom toasts, the network check, the cart and order kept in the
    /// settings store, the update check and the search suggestions.
    /// </summary>
    public static class General
    {
        /// <summary>
        /// Settings keys of the saved cart (a CartObject) and the order in progress (a NewOrder).
        /// </summary>
        const string CartKey = "cart";
        const string OrderKey = "order";

        /// <summary>
        /// Running id for views built in code; callers increment it before each use.
        /// </summary>
        public static int IdOffset;

        /// <summary>
        /// The redirect path a push brought with it; "-1" when there is none.
        /// </summary>
        public static string PushRedirect = "-1";

        /// <summary>
        /// Whether to offer the EBT balance question; callers clear it once it was asked.
        /// </summary>
        public static bool AskEbtBalance = true;

        /// <summary>
        /// Shows a custom toast: text is written into the first TextView of layout.
        /// </summary>
        public static void ShowToast(string text, View layout, Activity context)
        {
            ShowToast(text, layout, context, null);
        }

        /// <summary>
        /// Shows a custom toast across the top of the screen, yOffset pixels down (below the bar).
        /// </summary>
        public static void ShowToast(string text, View layout, Activity context, int yOffset)
        {
            ShowToast(text, layout, context, (int?)yOffset);
        }

        static void ShowToast(string text, View layout, Activity context, int? yOffset)
        {
            try
            {
                var label = FindTextView(layout);

                if (label != null)
                {
                    label.Text = text;
                }

                var toast = new Toast(context);

                if (yOffset.HasValue)
                {
                    toast.SetGravity(GravityFlags.Top | GravityFlags.FillHorizontal, 0, yOffset.Value);
                }

                toast.Duration = ToastLength.Long;
                toast.View = layout;
                toast.Show();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// The view itself when it is a TextView, else the first TextView below it.
        /// </summary>
        static TextView FindTextView(View view)
        {
            if (view is TextView textView)
            {
                return textView;
            }

            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    var found = FindTextView(group.GetChildAt(i));

                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True while the phone has a network connection.
        /// </summary>
        public static bool IsNetworkPresent()
        {
            try
            {
                return CrossConnectivity.Current.IsConnected;
            }
            catch (Exception)
            {
                return Helper.HasInternetConnectivity;
            }
        }

        /// <summary>
        /// Restores the saved cart: Helper.Cart from the settings, then its lines reloaded from the
        /// service for the cart's store, with each line's note. The store also becomes the
        /// selected one when none is selected yet. The cloud cart is fetched first, so the home
        /// screen can offer it when it holds more than this phone's cart.
        /// </summary>
        public static async Task LoadCart()
        {
            try
            {
                await DataServices.GetCloudCart();

                var json = MainApplication._settingsService.GetValueOrDefault(CartKey, (string)null);

                if (string.IsNullOrEmpty(json))
                {
                    return;
                }

                var cart = JsonConvert.DeserializeObject<CartObject>(json);

                if (cart?.CartItems == null)
                {
                    return;
                }

                Helper.Cart = cart;

                if (cart.CartItems.Count == 0 || string.IsNullOrEmpty(cart.StoreId))
                {
                    return;
                }

                var business = Helper.globalBusinessList.FirstOrDefault(b => b.Id == cart.StoreId)
                               ?? await DataServices.GetStore(cart.StoreId);

                if (business == null)
                {
                    return;
                }

                await Helper.LoadCart(business);

                foreach (var line in Helper.globalCartItemsList)
                {
                    line.SpecialInstruction = cart.CartItems.FirstOrDefault(c => c.ItemId == line.ItemId)?.Instrcutions;
                }

                if (Helper.LastSelectedBusiness == null)
                {
                    Helper.LastSelectedBusiness = business;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Saves the cart list as Helper.Cart (item ids, amounts, tax rates and notes) for the
        /// selected store.
        /// </summary>
        public static void SaveCart()
        {
            try
            {
                var lines = Helper.globalCartItemsList.ToList();
                var cart = new CartObject
                {
                    StoreId = Helper.LastSelectedBusiness?.Id ?? lines.FirstOrDefault()?.BusinessId
                };

                foreach (var line in lines)
                {
                    cart.CartItems.Add(new CartItem
                    {
                        ItemId = line.ItemId,
                        Amount = (double)line.Amount,
                        IsAltPrice = line.AltPrice,
                        StateTaxPct = line.StateTaxPct,
                        MunTaxPct = line.MunTaxPct,
                        Instrcutions = line.SpecialInstruction
                    });
                }

                Helper.Cart = cart;
                MainApplication._settingsService.AddOrUpdateValue(CartKey, JsonConvert.SerializeObject(cart));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Empties the cart in memory and in the settings.
        /// </summary>
        public static void ClearCart()
        {
            try
            {
                Helper.globalCartItemsList.Clear();
                Helper.Cart = new CartObject();
                Helper.ItemsInCart = 0;
                MainApplication._settingsService.Remove(CartKey);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Restores Helper.finalOrder from the settings; keeps the current one when none is saved.
        /// </summary>
        public static void LoadOrder()
        {
            try
            {
                var json = MainApplication._settingsService.GetValueOrDefault(OrderKey, (string)null);

                if (string.IsNullOrEmpty(json))
                {
                    return;
                }

                var order = JsonConvert.DeserializeObject<NewOrder>(json);

                if (order != null)
                {
                    Helper.finalOrder = order;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Saves Helper.finalOrder in the settings.
        /// </summary>
        public static void SaveOrder()
        {
            try
            {
                MainApplication._settingsService.AddOrUpdateValue(OrderKey, JsonConvert.SerializeObject(Helper.finalOrder));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Sets Helper.UpdateRequired when the service names a newer Android version than this
        /// app's. Left as it is without a session or a readable version.
        /// </summary>
        public static void CheckForUpdate()
        {
            try
            {
                var service = Helper._fenvolixService;

                if (service == null || !service.IsAuthenticated || string.IsNullOrEmpty(service.CurrentState.CurrentAndroidVersion))
                {
                    return;
                }

                var current = System.Version.Parse(service.CurrentState.CurrentAndroidVersion);
                var installed = System.Version.Parse(global::Version.Plugin.CrossVersion.Current.Version);

                Helper.UpdateRequired = current > installed;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Asks the service for search suggestions for query in the store; empty when it fails.
        /// </summary>
        public static async Task<IEnumerable<string>> GetSearchSuggestions(string query, string businessId, MenuSearch search)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetSearchSuggestionsRequest, FenvolixPageData<string>>(new GetSearchSuggestionsRequest(query, businessId, search));

                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data?.Results != null)
                {
                    return response.DeserializedResponse.Data.Results;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            return new List<string>();
        }
    }
}
