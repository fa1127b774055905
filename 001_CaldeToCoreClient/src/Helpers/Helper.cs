/*
 * Holds the app-wide state in static fields: session, device location, values from the service,
 * loaded lists, current selections and the cart being built. Any code can read or write these
 * fields, and nothing here synchronizes access. ApiUrl reads and writes through Settings, so a new
 * address is seen by the next request built. LoadCart turns Cart's item ids and amounts into
 * globalCartItemsList by fetching the items through DataServices, then recounts ItemsInCart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Services;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Core.Data;

namespace CaldeTo.Core.Helpers
{
    /// <summary>
    /// The app state that the library and the app share: the session, the last selections, the
    /// cart and the lists loaded from the service. Collections start empty, never null.
    /// </summary>
    public static class Helper
    {
        public static IFenvolixService _fenvolixService;
        public static AppCredential Credentials;

        /// <summary>
        /// The base address of the service, kept in the app's settings.
        /// </summary>
        public static string ApiUrl
        {
            // With no Settings.Store this returns the in-memory address inside Settings; with a
            // store it reads the saved value, using that address as the default.
            get => Settings.ApiUrlSetting;
            // Goes to Settings.Store when one is set, else to the in-memory value;
            // Constants.BaseUrl and NutriUrl read it live.
            set => Settings.ApiUrlSetting = value;
        }

        public static string AppName => Constants.AppName;

        #region Location
        /// <summary>
        /// Plain degrees, 0 until set; currentLatLon formats these two on every read.
        /// </summary>
        public static double currentLat;
        public static double currentLon;

        /// <summary>
        /// "lat,lon" with a dot for decimals, whatever the device culture.
        /// </summary>
        public static string currentLatLon => currentLat.ToString(CultureInfo.InvariantCulture) + "," + currentLon.ToString(CultureInfo.InvariantCulture);

        public static string LocationCountry;
        public static string PostalCode;
        public static string LocationStreet;
        public static string LocationText;
        #endregion

        #region State values from the service
        /// <summary>
        /// Each value here keeps its default (0 or false) until a reply from the service fills it.
        /// </summary>
        public static double TotalTax;
        public static bool DeliveryAvailability;
        public static int DeliveryTimeCushion;
        public static double TakeOutMargin;
        public static int SearchRadius;
        public static bool UpdateRequired;
        public static int TotalStores;
        public static bool showGroupedMenuItems;
        #endregion

        /// <summary>
        /// True while a network interface is up.
        /// </summary>
        public static bool HasInternetConnectivity => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up);

        #region Lists
        /// <summary>
        /// Each list is created with the type, so it starts empty, not null; LoadCart clears and
        /// refills globalCartItemsList in place rather than replacing it, which keeps observers of
        /// the collection attached.
        /// </summary>
        public static ObservableCollection<PlainBusiness> globalBusinessList = new ObservableCollection<PlainBusiness>();
        public static ObservableCollection<BusinessProfile> globalBusinessProfiles = new ObservableCollection<BusinessProfile>();
        public static ObservableCollection<OrderItemModel> globalCartItemsList = new ObservableCollection<OrderItemModel>();
        public static ObservableCollection<CloudCartItem> globalCloudCart = new ObservableCollection<CloudCartItem>();
        public static ObservableCollection<DeliveryRequest> globalDeliveriesList = new ObservableCollection<DeliveryRequest>();
        public static ObservableCollection<Order> globalOrdersList = new ObservableCollection<Order>();
        public static ObservableCollection<Order> globalEbtOrdersList = new ObservableCollection<Order>();
        public static ObservableCollection<Order> globalPickerOrdersList = new ObservableCollection<Order>();
        public static ObservableCollection<Order> globalOrdersForApproval = new ObservableCollection<Order>();
        public static ObservableCollection<UserCard> globalPaymentMethodList = new ObservableCollection<UserCard>();
        public static ObservableCollection<UserLocation> globalUserLocationList = new ObservableCollection<UserLocation>();
        public static ObservableCollection<Friend> globalFriendsList = new ObservableCollection<Friend>();
        public static ObservableCollection<Friend> globalFriendRequestsList = new ObservableCollection<Friend>();
        public static ObservableCollection<FeedbackObject> feedbackList = new ObservableCollection<FeedbackObject>();
        public static ObservableCollection<CardObject> Cards = new ObservableCollection<CardObject>();
        public static ObservableCollection<OrderItemModel> savedForLater = new ObservableCollection<OrderItemModel>();
        /// <summary>
        /// First in, first out: messages are read in the order they were queued.
        /// </summary>
        public static Queue<string> MessageQueue = new Queue<string>();
        public static CachedSearch StoreSearches = new CachedSearch();
        public static bool HasCloudCart;
        #endregion

        #region Analytics
        public static MoMObject MoMObject = new MoMObject();
        public static YTDObject YTDObject = new YTDObject();
        #endregion

        #region Selections
        /// <summary>
        /// All selections start null, so readers must check before use.
        /// </summary>
        public static PlainBusiness LastSelectedBusiness;
        public static PlainBusiness FavoriteStore;
        public static MenuItem LastSelectedMenuItem;
        public static MenuViewViewModel.Grouping<string, MenuItem> LastSelectedGroup;
        public static UserLocation LastSelectedLocation;
        public static UserLocation SelectedDeliveryLocation;
        public static UserCard LastSelectedCard;
        public static Order LastSelectedOrder;
        public static DeliveryRequest LastSelectedDelivery;
        public static SortType PreferredMenuItemOrder;
        public static string orderingBusinessId;
        public static string Redirect;
        public static string Sound;
        #endregion

        #region Cart and order in progress
        /// <summary>
        /// Cart keeps only item ids and amounts; LoadCart builds the displayed items from it into
        /// globalCartItemsList.
        /// </summary>
        public static CartObject Cart = new CartObject();
        /// <summary>
        /// Decimal so weighed items can count in fractions, e.g. 2 units plus 1.5 lb gives 3.5.
        /// </summary>
        public static decimal ItemsInCart;
        public static OrderItemModel OrderItem;
        public static NewOrder finalOrder = new NewOrder();
        public static Order SubmittedOrder;
        public static Coupon Coupon;
        public static bool CouponApplies;
        public static AfterOrderPopup AfterOrderPopup;
        public static int CurReq;
        public static int CurSide;
        public static int CurAdd;
        public static int SelectedReqOrSides;
        public static int counterOrder;
        public static string SpecialInstructions;
        public static bool PickupExists;
        public static bool DeliveryExists;
        public static int DefaultMessageSwitch;
        public static bool CheckoutOrder;
        public static bool RedrawOrder;
        public static string RedrawOneOrder;
        public static bool PendingAthMovilPayment;
        public static bool PerformAthMovilPayment;
        public static bool PendingPaypalPayment;
        public static bool PerformPaypalPayment;
        #endregion

        /// <summary>
        /// Counts the cart's units into ItemsInCart; items sold by weight add fractions.
        /// </summary>
        public static void CalcItemsInCart()
        {
            // The count comes from DataServices.GetCartCount, not from globalCartItemsList.
            ItemsInCart = DataServices.GetCartCount();
        }

        /// <summary>
        /// Rebuilds the cart list of the given store from Cart (item ids and amounts), loading the
        /// items from the service.
        /// </summary>
        public static async Task LoadCart(PlainBusiness business)
        {
            // One request for every id in the cart, in cart order.
            var items = await DataServices.GetItems(Cart.CartItems.Select(c => c.ItemId).ToList());
            // Cleared only after the await, so the list keeps its old contents while loading; if
            // GetItems throws, the list and ItemsInCart are left unchanged.
            globalCartItemsList.Clear();
            foreach (var cartItem in Cart.CartItems)
            {
                // If the reply holds the same id twice, the first match wins; an id listed twice
                // in Cart gives two entries.
                var item = items.FirstOrDefault(i => i.Id == cartItem.ItemId);
                // Items the service did not return are skipped, so the list can be shorter than
                // Cart.CartItems while Cart itself still keeps them.
                if (item == null)
                    continue;
                // BusinessId comes from the given store, not from the item, and business is only
                // read here, once an item has matched. Example: Cart holds A×2 and B×0.5, the
                // service returns only A, and the list ends with one entry, A with Amount 2.
                globalCartItemsList.Add(new OrderItemModel(item, false)
                {
                    Amount = (decimal)cartItem.Amount,
                    BusinessId = business.Id
                });
            }
            // Recounted after the rebuild so the badge matches the new cart.
            CalcItemsInCart();
        }
    }
}
