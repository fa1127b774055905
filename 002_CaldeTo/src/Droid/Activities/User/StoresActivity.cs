/*
 * Lists businesses from the shared Helper.globalBusinessList and narrows them by upper-cased
 * search tags and by a fixed StoreFilter read from the launch intent. OnCreate inflates the
 * layout, wires every view handler and then calls SetUp, which rebuilds the tag chips and refills
 * the adapter. ShowStore fades the list out and a detail panel in for one store, and HideStore
 * reverses that. The panel's buttons call EnterStore, which may offer to clear a conflicting cart,
 * then sets the shared Helper.finalOrder and Helper.LastSelectedBusiness before LoadItems or
 * another screen takes over. All order and cart state lives in static Helper members that other
 * screens also read and write.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Droid.Fragments;
using CaldeTo.Droid.Helpers;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Android.Gms.Maps.Model;
using Android.Graphics.Drawables;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Registered as an Android activity; callers start it with an Intent that may carry the
    /// Filter, ShowFavStore and isIntermidiatePage extras read in OnCreate.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class StoresActivity : SyvatorActivity
    {
        /// <summary>
        /// Vertical list of stores; ShowStore fades it out and hides it, and HideStore brings it
        /// back.
        /// </summary>
        private RecyclerView _storesLayout;

        /// <summary>
        /// Holds one TagFragment per active search tag; SetUp empties and refills it on every run.
        /// </summary>
        private LinearLayout _tagsLayout;
        /// <summary>
        /// Full-screen search overlay holding the history; whether it is visible decides what the
        /// back button does.
        /// </summary>
        private RelativeLayout _searchLayout;
        /// <summary>
        /// Filled by ShowSearch with one tappable TextView per stored past search.
        /// </summary>
        private LinearLayout _searchHistoryLayout;

        /// <summary>
        /// Submitting a query here adds it as a tag and reruns SetUp.
        /// </summary>
        private SearchView SearchInput;

        /// <summary>
        /// Shown by SetUp with a message chosen by _filter when there is nothing to list.
        /// </summary>
        private TextView NoStoresLabel;

        /// <summary>
        /// Full-screen detail overlay for one store, faded in by ShowStore.
        /// </summary>
        private RelativeLayout _selectedStoreLayout;
        /// <summary>
        /// Opens the favorite-store picker; its text changes after a favorite is picked in
        /// OnActivityResult.
        /// </summary>
        private TextView changeFavStoreLbl;

        /// <summary>
        /// Its Businesses collection is cleared and refilled in place by SetUp.
        /// </summary>
        private BusinessesAdapter BusinessesAdapter;

        /// <summary>
        /// True when the launch intent carries a non-empty isIntermidiatePage string extra.
        /// </summary>
        public bool isIntermidiatePage = false;
        /// <summary>
        /// Search terms, added upper-cased and without duplicates by the submit handler; a store is
        /// kept if any one of them matches.
        /// </summary>
        public ObservableCollection<string> _tags = new ObservableCollection<string>();
        /// <summary>
        /// Stays at StoreFilter.All, the enum's first member and so the field's default, unless the
        /// Filter extra names another member.
        /// </summary>
        private StoreFilter _filter;

        /// <summary>
        /// True when the global business list was empty as SetUp began; selects the filter-specific
        /// empty message.
        /// </summary>
        private bool _noStores;

        /// <summary>
        /// Detail-panel views filled by ShowStore from the selected store and its first location.
        /// </summary>
        private CustomImageViewAsync StoreImage;
        private TextView StoreClose;
        private TextView StoreMap;
        private TextView StorePhone;
        private TextView StoreName;
        private TextView StoreHours;
        private TextView StoreDescription;
        private TextView StoreStatus;
        /// <summary>
        /// Action buttons; ShowStore shows either the pickup, delivery and deli set (filter All) or
        /// the single Enter button.
        /// </summary>
        private Button StorePickupButton;
        private Button StoreDeliveryButton;
        private Button StoreEnterButton;
        private Button StoreDeliButton;
        private Button StoreDeliveryCoverageButton;
        /// <summary>
        /// Set by ShowStore and read by every panel button and by EnterStore; null until a store
        /// has been shown.
        /// </summary>
        private PlainBusiness _selectedStore;
        private LinearLayout StoreServices;
        /// <summary>
        /// Fragments added for extra services of the shown store, kept so the next ShowStore can
        /// remove their views.
        /// </summary>
        private List<ServiceIconFragment> _serviceIcons = new List<ServiceIconFragment>();
        /// <summary>
        /// Read from the ShowFavStore extra; when true OnCreate opens the favorite store's panel
        /// straight away.
        /// </summary>
        private bool showFavStore = false;

        /// <summary>
        /// Fixed icon rows, one per boolean service flag on a location; ShowStore hides them all
        /// and then shows the matching ones.
        /// </summary>
        private LinearLayout pickupIcon;
        private LinearLayout deliveryIcon;
        private LinearLayout beautyIcon;
        private LinearLayout pharmacyIcon;
        private LinearLayout cafeteriaIcon;
        private LinearLayout floristIcon;
        private LinearLayout lotoIcon;
        private LinearLayout dentalIcon;
        private LinearLayout opticIcon;
        private LinearLayout waterIcon;
        private LinearLayout electricIcon;

        /// <summary>
        /// Sets the base-class bar flags and title before OnCreate runs.
        /// </summary>
        public StoresActivity() 
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = true;
            BarTitleResource = Resource.String.TitleLocation;

        }

        /// <summary>
        /// Rebuilds the visible list: tag chips first, then the tag-matched stores, then the fixed
        /// filter, then the empty message. It reads only the already loaded global list and fetches
        /// nothing.
        /// </summary>
        public void SetUp()
        {
            try
            {
                // Measured before any filtering, so it reflects the whole global list rather than
                // the result shown.
                _noStores = Helper.globalBusinessList.Count == 0;
                NoStoresLabel.Visibility = ViewStates.Gone;

                _storesLayout.RemoveAllViews();

                // Returns with the list already emptied above and no loading indicator started.
                if (!Helper.HasInternetConnectivity)
                {
                    Toast(Resource.String.WarningNoInternetConnection, ToastType.Error);
                    return;
                }

                StartLoading();

                var list = new ObservableCollection<PlainBusiness>();
                // Chips are rebuilt from scratch so a removed tag disappears; each tag gets its
                // own fragment transaction.
                _tagsLayout.RemoveAllViews();
                if (_tags.Count > 0)
                {
                    foreach (var tag in _tags)
                    {
                        var fragmentTransaction = SupportFragmentManager.BeginTransaction();

                        var fragment = new TagFragment(tag, this);

                        fragmentTransaction.Add(_tagsLayout.Id, fragment);
                        fragmentTransaction.Commit();
                    }


                    // A store is kept if any tag is a substring of its upper-cased description,
                    // name or first location name, or a substring of an upper-cased localized
                    // service word while the first location offers that service. For example tag
                    // "PIZ" keeps a store named "Pizza Roma" because "PIZZA ROMA" contains it.
                    // Only Locations[0] is consulted, so a store with no locations throws and the
                    // outer catch ends the whole run.
                    var data = Helper.globalBusinessList.Where(store =>
                        (_tags.Any(store.Description.ToUpper().Contains) ||
                            _tags.Any(store.Name.ToUpper().Contains) ||
                            _tags.Any(store.Locations[0].Name.ToUpper().Contains)) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Pickup).ToUpper().Contains)
                         &&
                         store.Locations[0].IsPickUpAvailable) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Arrival).ToUpper().Contains)
                         &&
                         store.Locations[0].IsPickUpAvailable) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Preorder).ToUpper().Contains)
                         &&
                         store.Locations[0].IsPickUpAvailable) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_PreOrderPickUp).ToUpper().Contains)
                         &&
                         store.Locations[0].IsPickUpAvailable) ||
                        (_tags.Any(
                             Resources.GetString(Resource.String.orderType_PreOrderPickUpForDelivery).ToUpper()
                                 .Contains) &&
                         store.Locations[0].IsPickUpAvailable) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Delivery).ToUpper().Contains)
                         &&
                         store.Locations[0].IsDeliveryAvailable) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Asap).ToUpper().Contains) &&
                         store.Locations[0].IsDeliveryAvailable) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_PreOrderDelivery).ToUpper()
                             .Contains) &&
                         store.Locations[0].IsDeliveryAvailable) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Florist).ToUpper().Contains) &&
                         store.Locations[0].HasFlorist) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Florista).ToUpper().Contains) &&
                         store.Locations[0].HasFlorist) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Loto).ToUpper().Contains) &&
                         store.Locations[0].HasLoto) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Eventos).ToUpper().Contains) &&
                         store.Locations[0].HasLoto) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Lottery).ToUpper().Contains) &&
                         store.Locations[0].HasLoto) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Glasses).ToUpper().Contains) &&
                         store.Locations[0].HasOptic) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Optica).ToUpper().Contains) &&
                         store.Locations[0].HasOptic) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Lentes).ToUpper().Contains) &&
                         store.Locations[0].HasOptic) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Lunes).ToUpper().Contains) &&
                         store.Locations[0].HasOptic) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Beauty).ToUpper().Contains) &&
                         store.Locations[0].HasBeautySalon) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Bellesa).ToUpper().Contains) &&
                         store.Locations[0].HasBeautySalon) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Cabello).ToUpper().Contains) &&
                         store.Locations[0].HasBeautySalon) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Peluqueria).ToUpper().Contains) &&
                         store.Locations[0].HasBeautySalon) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Barberia).ToUpper().Contains) &&
                         store.Locations[0].HasBeautySalon) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Dental).ToUpper().Contains) &&
                         store.Locations[0].HasDentalOffcie) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Dentista).ToUpper().Contains) &&
                         store.Locations[0].HasDentalOffcie) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Teeth).ToUpper().Contains) &&
                         store.Locations[0].HasDentalOffcie) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Pharmacy).ToUpper().Contains) &&
                         store.Locations[0].HasPharmacy) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Pharmacias).ToUpper().Contains) &&
                         store.Locations[0].HasPharmacy) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Kitchen).ToUpper().Contains) &&
                         (store.Locations[0].HasKitchen == true || store.Locations[0].IsDeliAvailable == true)) ||
                        (_tags.Any("DELI".Contains) &&
                         (store.Locations[0].HasKitchen == true || store.Locations[0].IsDeliAvailable == true)) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_Cocina).ToUpper().Contains) &&
                         (store.Locations[0].HasKitchen == true || store.Locations[0].IsDeliAvailable == true)) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_ElecticityBill).ToUpper().Contains) &&
                         store.Locations[0].HasElectricityPayment) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_ElecticityBillService).ToUpper()
                             .Contains) && store.Locations[0].HasElectricityPayment) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_ElecticityBill).ToUpper().Contains) &&
                         store.Locations[0].HasWaterPayment) ||
                        (_tags.Any(Resources.GetString(Resource.String.orderType_WaterBill).ToUpper().Contains) &&
                         store.Locations[0].HasWaterPayment)
                    );
                    // Where is lazy; building the collection here is when the predicate runs, once
                    // per store.
                    if (data != null)
                        list = new ObservableCollection<PlainBusiness>(data);
                }
                else
                {
                    // With no tags every global store is copied across in its original order.
                    foreach (var store in Helper.globalBusinessList)
                    {
                        list.Add(store);
                    }
                }

                // The adapter's own collection is cleared and refilled rather than replaced, so
                // the adapter keeps the instance it was built with.
                BusinessesAdapter.Businesses.Clear();

                // Applies the fixed filter; All and Picker keep every store. The per-store try
                // means one store that throws is logged and skipped instead of ending the pass.
                foreach (var store in list)
                {
                    try
                    {
                        if (_filter == StoreFilter.Pickup && !store.Locations[0].IsPickUpAvailable)
                            continue;
                        if (_filter == StoreFilter.Delivery && !store.Locations[0].IsDeliveryAvailable)
                            continue;
                        if (_filter == StoreFilter.Deli && !store.Locations[0].IsDeliAvailable)
                            continue;

                        BusinessesAdapter.Businesses.Add(store);
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                }

                // One change notification after all adds redraws the whole list.
                BusinessesAdapter.NotifyDataSetChanged();
                StopLoading();

                // Example: an empty global list with the Delivery filter shows
                // StoreErrorCovMessage; with Pickup it shows StorePickupCovErrorMessage.
                if (_noStores)
                {
                    if (_filter == StoreFilter.Pickup)
                        NoStoresLabel.Text = Resources.GetString(Resource.String.StorePickupCovErrorMessage);
                    else if (_filter == StoreFilter.Delivery)
                        NoStoresLabel.Text = Resources.GetString(Resource.String.StoreErrorCovMessage);
                    else
                        NoStoresLabel.Text = Resources.GetString(Resource.String.StoreFilterErrorMessage);

                    NoStoresLabel.Visibility = ViewStates.Visible;
                }
                else if (list.Count == 0)
                {
                    // The count checked is that of the tag-matched list, taken before the fixed
                    // filter in the loop above.
                    NoStoresLabel.Text = Resources.GetString(Resource.String.StoreFilterErrorMessage);
                    NoStoresLabel.Visibility = ViewStates.Visible;
                }
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Clears any loading indicator still up on return, for instance the one EnterStore starts
        /// before showing its dialog.
        /// </summary>
        protected override void OnResume()
        {
            try
            {
                base.OnResume();

                StopLoading();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Saves the shared order, loads either the deli menu (cocinaItems true) or the dynamic
        /// departments for Helper.LastSelectedBusiness, then opens the matching screen. Callers
        /// must set LastSelectedBusiness and finalOrder.Type first; the loaded result is not
        /// inspected before the screen opens.
        /// </summary>
        private async Task LoadItems(bool cocinaItems = false)
        {
            if (!Helper.HasInternetConnectivity)
            {
                Toast(Resource.String.WarningNoInternetConnection, ToastType.Error);
                return;
            }

            // Runs after the callers in EnterStore have set the order type and any delivery
            // fields, so those are part of what gets saved.
            General.SaveOrder();
            
            if (!cocinaItems)
            {
                StartLoading();
                var res = await DataServices.LoadBusinessDynamicDepartments(Helper.LastSelectedBusiness.Id);
                StopLoading();
                var intent = new Intent(this, typeof(DynamicDepartmentsActivity));
                StartActivity(intent);
            }
            else
            {
                StartLoading();
                var res = await DataServices.LoadDeliMenu(Helper.LastSelectedBusiness.Id);
                StopLoading();
                var intent = new Intent(this, typeof(DeliMenuViewActivityV2));
                StartActivity(intent);
            }
        }

        /// <summary>
        /// Takes "picker", "pickup", "deli" or "delivery". Picker opens PickerActivity directly
        /// with the store id, skipping the connectivity check, the interaction record and all cart
        /// handling.
        /// </summary>
        private void EnterStore(string service)
        {
            try
            {
                if (service == "picker")
                {
                    var intent = new Intent(this, typeof(PickerActivity));
                    intent.PutExtra("StoreId", _selectedStore.Id);
                    StartActivity(intent);
                    return;
                }
                if (!Helper.HasInternetConnectivity)
                {
                    Toast(Resources.GetString(Resource.String.WarningNoInternetConnection), ToastType.Error);
                    return;
                }

                // Records the store entry before any cart decision, so it is logged even if the
                // user then keeps the old cart and stays here.
                DataServices.RegisterInteraction(InteractionType.EnteredStore,
                    new Dictionary<string, string>()
                    {
                        {"BusinessId", _selectedStore.Id},
                        {"BusinessName", _selectedStore.Name},
                    });
                // Stays on while the dialog below is open; choosing to keep the cart stops it, and
                // OnResume clears it otherwise.
                StartLoading();

                // Asks first when the cart has items and either a different business was last
                // selected, or the same business switches between a deli order (DeliPickup,
                // DeliDelivery) and a regular one (Pickup, Delivery). Example: a DeliPickup cart
                // at this store with service "pickup" asks; a Pickup cart here with "delivery"
                // does not. With no last business it never asks.
                if ((Helper.LastSelectedBusiness != null && Helper.LastSelectedBusiness.Id != _selectedStore.Id &&
                     Helper.globalCartItemsList.Count > 0) ||
                    (Helper.LastSelectedBusiness != null && Helper.LastSelectedBusiness.Id == _selectedStore.Id &&
                     Helper.globalCartItemsList.Count > 0 &&
                     (Helper.finalOrder != null && (Helper.finalOrder.Type == OrderType.DeliPickup ||
                                                    Helper.finalOrder.Type == OrderType.DeliDelivery) &&
                      service != "deli")) ||
                    (Helper.LastSelectedBusiness != null && Helper.LastSelectedBusiness.Id == _selectedStore.Id &&
                     Helper.globalCartItemsList.Count > 0 &&
                     (Helper.finalOrder != null &&
                      (Helper.finalOrder.Type == OrderType.Pickup ||
                       Helper.finalOrder.Type == OrderType.Delivery) && service == "deli"))
                   )
                {

                    AlertDialog.Builder builder = new AlertDialog.Builder(this);

                    TextView title = new TextView(this);
                    title.SetTypeface(title.Typeface, TypefaceStyle.Bold);
                    title.SetTextSize(ComplexUnitType.Sp, 18);
                    title.SetPadding(10, 10, 10, 10);

                    // The title names the business that holds the current cart, using the
                    // HomeClearCart format string.
                    title.Text = string.Format(
                        Resources.GetString(
                                Resource.String
                                    .HomeClearCart),
                        Helper.LastSelectedBusiness.Name);
                    builder.SetCustomTitle(title);

                    // Item 0 keeps the cart and leaves the user on this screen; item 1 clears it
                    // and enters the selected store.
                    builder.SetItems(
                        new[]
                        {
                            this.Resources.GetString(Resource.String.HomeKeepCart),
                            this.Resources.GetString(Resource.String.HomeClearCartEnter)
                        },
                        async (sender2, e2) =>
                        {
                            if (e2.Which == 1)
                            {
                                try
                                {
                                    // Local cart, then the cloud cart, are cleared before a fresh
                                    // order bound to the selected store replaces the old one
                                    // outright.
                                    General.ClearCart();

                                    await Helper._fenvolixService.SendAsync(new ClearCloudCartRequest());
                                    Helper.finalOrder =
                                        new NewOrder() {BusinessId = _selectedStore.Id};

                                    try
                                    {
                                        // If the profile value cannot be read the order keeps the
                                        // value a new NewOrder gives it.
                                        Helper.finalOrder.ProfileBypassMinimum =
                                            Helper._fenvolixService.CurrentState.BypassPickupMinimum;
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // The delivery branch tests _filter, not service: the Delivery
                                    // button, shown only under filter All, sends "delivery" and
                                    // lands in the final else, which opens the locations screen.
                                    // Only Enter under the Delivery filter takes the direct
                                    // delivery path.
                                    if (service == "pickup")
                                    {
                                        DataServices.RegisterInteraction(InteractionType.ClickOnPickupButton);
                                        Helper.finalOrder.Type = OrderType.Pickup;
                                        // The business is looked up again in the global list by
                                        // id; First throws if it is gone, and the catch below
                                        // shows an error.
                                        Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                            b.Id == _selectedStore.Id);
                                        await LoadItems();
                                    }
                                    else if (service == "deli")
                                    {
                                        DataServices.RegisterInteraction(InteractionType.ClickOnDeliButton);
                                        Helper.finalOrder.Type = OrderType.DeliPickup;
                                        Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                            b.Id == _selectedStore.Id);
                                        await LoadItems(true);
                                    }
                                    else if (_filter == StoreFilter.Delivery)
                                    {
                                        DataServices.RegisterInteraction(InteractionType.ClickOnDeliveryButton);
                                        StartLoading();

                                        Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                            b.Id == _selectedStore.Id);

                                        // Reloads the user's locations for this store location
                                        // before LastSelectedLocation is read for the delivery
                                        // fields below.
                                        await DataServices.GetUserLocations(true, _selectedStore.Locations[0].Id);

                                        StopLoading();

                                        Helper.finalOrder.Type = OrderType.Delivery;
                                        Helper.finalOrder.DeliveryLocationId = Helper.LastSelectedLocation.Id;
                                        // Zero or negative cost becomes 0; otherwise it is rounded
                                        // to two places away from zero, so 3.125 becomes 3.13.
                                        Helper.finalOrder.DeliveryTotal =
                                            Helper.LastSelectedLocation.DeliveryCost <= 0
                                                ? (decimal) 0.0
                                                : Math.Round(
                                                    (decimal) Helper.LastSelectedLocation.DeliveryCost, 2,
                                                    MidpointRounding.AwayFromZero
                                                );
                                        Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                            b.Id == _selectedStore.Id);
                                        await LoadItems();
                                    }
                                    else
                                    {
                                        if (!Helper.HasInternetConnectivity)
                                        {
                                            Toast(Resource.String.WarningNoInternetConnection, ToastType.Error);
                                            return;
                                        }

                                        StartLoading();
                                        Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                            b.Id == _selectedStore.Id);
                                        var res = await DataServices.GetUserLocations(true,
                                            _selectedStore.Locations[0].Id);

                                        StopLoading();

                                        // Opens the location picker with Redirect set to Store and
                                        // PartOfOrder set to true, instead of loading items here.
                                        Intent locationIntent = new Intent(this, typeof(LocationsActivity));
                                        locationIntent.PutExtra("Redirect", LocationsActivity.Redirect.Store.ToString());
                                        locationIntent.PutExtra("PartOfOrder", true);
                                        StartActivity(locationIntent);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Crashes.TrackError(ex);
                                    // Failures anywhere in the chosen path are logged, reported
                                    // with a toast and the indicator is turned off.
                                    Toast(Resource.String.errorOccurred, ToastType.Error);
                                    StopLoading();
                                }
                            }
                            else
                            {
                                StopLoading();
                            }
                        }
                    );

                    AlertDialog dialog = builder.Create();
                    dialog.Show();
                }
                else
                {
                    // No conflict: Helper.finalOrder is reused rather than recreated, so an
                    // existing cart and its order carry over.
                    RunOnUiThread(async () =>
                    {
                        try
                        {
                            if (service == "pickup")
                            {
                                DataServices.RegisterInteraction(InteractionType.ClickOnPickupButton);
                                Helper.finalOrder.Type = OrderType.Pickup;
                                Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                    b.Id == _selectedStore.Id);
                                await LoadItems();
                            }
                            else if (service == "deli")
                            {
                                DataServices.RegisterInteraction(InteractionType.ClickOnDeliButton);
                                Helper.finalOrder.Type = OrderType.DeliPickup;
                                Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                    b.Id == _selectedStore.Id);
                                await LoadItems(true);
                            }
                            else if (_filter == StoreFilter.Delivery)
                            {
                                DataServices.RegisterInteraction(InteractionType.ClickOnDeliveryButton);
                                StartLoading();
                                Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                    b.Id == _selectedStore.Id);

                                // Refreshes the user's locations for this store location; the line
                                // after the existing comment relies on that list.
                                await DataServices.GetUserLocations(true, _selectedStore.Locations[0].Id);

                                StopLoading();

                                // The selected location is replaced by the freshly loaded entry
                                // with the same id, so the delivery cost read next comes from the
                                // refresh. First throws if that id is no longer in the list, and
                                // the catch below then shows an error.
                                var loc = Helper.globalUserLocationList.Where(l =>
                                    l.Id == Helper.LastSelectedLocation.Id).First();
                                Helper.LastSelectedLocation = loc;

                                Helper.finalOrder.Type = OrderType.Delivery;
                                Helper.finalOrder.DeliveryLocationId = Helper.LastSelectedLocation.Id;
                                // Same rule as the dialog path: non-positive cost gives 0,
                                // otherwise two places rounded away from zero.
                                Helper.finalOrder.DeliveryTotal =
                                    Helper.LastSelectedLocation.DeliveryCost <= 0
                                        ? (decimal) 0.0
                                        : Math.Round(
                                            (decimal) Helper.LastSelectedLocation.DeliveryCost, 2,
                                            MidpointRounding.AwayFromZero
                                        );
                                Helper.LastSelectedBusiness = Helper.globalBusinessList.First(b =>
                                    b.Id == _selectedStore.Id);
                                await LoadItems();
                            }
                            else
                            {
                                if (!Helper.HasInternetConnectivity)
                                {
                                    Toast(Resource.String.WarningNoInternetConnection, ToastType.Error);
                                    return;
                                }

                                StartLoading();
                                Helper.LastSelectedBusiness =
                                    Helper.globalBusinessList.First(b => b.Id == _selectedStore.Id);
                                var res = await DataServices.GetUserLocations(true, _selectedStore.Locations[0].Id);
                                StopLoading();

                                // Same hand-off to the location picker as in the dialog path.
                                Intent locationIntent = new Intent(this, typeof(LocationsActivity));
                                locationIntent.PutExtra("Redirect", LocationsActivity.Redirect.Store.ToString());
                                locationIntent.PutExtra("PartOfOrder", true);
                                StartActivity(locationIntent);
                            }
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                            Toast(Resource.String.errorOccurred, ToastType.Error);
                            StopLoading();
                        }
                    }); 
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Reads the launch extras, inflates the layout, wires every handler, runs the first SetUp
        /// and optionally opens the favorite store. Errors during wiring are logged and the screen
        /// stays; errors from the base setup or extras finish it.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Compared with enum member names, so "Delivery", "Pickup", "Deli" or "Picker" set
                // the filter; anything else, or no extra, leaves All.
                var filter = Intent.GetStringExtra("Filter");

                if (filter == StoreFilter.Delivery.ToString())
                {
                    _filter = StoreFilter.Delivery;
                }

                if (filter == StoreFilter.Pickup.ToString())
                {
                    _filter = StoreFilter.Pickup;
                }

                if (filter == StoreFilter.Deli.ToString())
                {
                    _filter = StoreFilter.Deli;
                }

                if (filter == StoreFilter.Picker.ToString())
                {
                    _filter = StoreFilter.Picker;
                    // Only the Picker filter changes the bar title.
                    SetBarTitle("Picker");
                }

                showFavStore = Intent.GetBooleanExtra("ShowFavStore", false);
                // Any non-empty string counts as true; the extra's actual value is ignored.
                isIntermidiatePage = !string.IsNullOrEmpty(Intent.GetStringExtra("isIntermidiatePage"));
                try
                {
                    // Added to the base class's ContentView; every FindViewById below depends on
                    // this layout being present.
                    var contentView = LayoutInflater.Inflate(Resource.Layout.canvas3, null, false);
                    ContentView.AddView(contentView);

                    changeFavStoreLbl = FindViewById<TextView>(Resource.Id.changeStoreLbl);
                    // Closes the panel and opens the favorite picker with request code 0; the
                    // chosen store arrives in OnActivityResult.
                    changeFavStoreLbl.Click += (sender, e) =>
                    {
                        try
                        {
                            HideStore();
                            StartActivityForResult(typeof(FavoriteStorePickerActivity), 0);
                        }
                        catch (Exception ex)
                        {
                        }
                    };

                    pickupIcon = FindViewById<LinearLayout>(Resource.Id.storeServicePickup);
                    deliveryIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceDelivery);
                    beautyIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceBeauty);
                    pharmacyIcon = FindViewById<LinearLayout>(Resource.Id.storeServicePharmacy);
                    cafeteriaIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceCafeteria);
                    floristIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceFlorist);
                    lotoIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceLoto);
                    dentalIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceDental);
                    opticIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceOptic);
                    waterIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceWater);
                    electricIcon = FindViewById<LinearLayout>(Resource.Id.storeServiceElectric);

                    StoreServices = FindViewById<LinearLayout>(Resource.Id.StoreServices);

                    StoreImage = FindViewById<CustomImageViewAsync>(Resource.Id.selectedstoreImage);
                    StoreClose = FindViewById<TextView>(Resource.Id.StoreClose);
                    StoreMap = FindViewById<TextView>(Resource.Id.StoreMap);
                    StorePhone = FindViewById<TextView>(Resource.Id.StorePhone);

                    // The FontAwesome typeface makes the glyph strings set next render as icons.
                    StoreClose.Typeface = FontAwesomeFont;
                    StoreMap.Typeface = FontAwesomeFont;
                    StorePhone.Typeface = FontAwesomeFont;

                    StoreClose.Text = FontAwesome.FATimes;
                    StoreMap.Text = FontAwesome.FAMap;
                    StorePhone.Text = FontAwesome.FAPhone;

                    NoStoresLabel = FindViewById<TextView>(Resource.Id.NoStoresLabel);

                    StoreClose.Click += (sender, e) =>
                    {
                        HideStore();
                    };
                    // Offers Google Maps or Waze; both links carry the first location's latitude
                    // and longitude, and an ActionView intent opens whatever app handles the link.
                    StoreMap.Click += (sender, e) =>
                    {
                        try
                        {
                            AlertDialog.Builder builder = new AlertDialog.Builder(this);

                            TextView title = new TextView(this);
                            title.SetTypeface(title.Typeface, TypefaceStyle.Bold);
                            title.SetTextSize(ComplexUnitType.Sp, 18);
                            title.SetPadding(10, 10, 10, 10);

                            title.Text = Resources.GetString(Resource.String.TakeMeToFavStore);
                            builder.SetCustomTitle(title);

                            builder.SetItems(
                                new[] { "Google Maps", "Waze" },
                                async (sender2, e2) =>
                                {
                                    Android.Net.Uri uri = null;
                                    string gmapsUrl = "https://www.google.com/maps/search/?api=1&query=" + _selectedStore.Locations[0].Geo.lat.ToString() + "," + _selectedStore.Locations[0].Geo.lon.ToString() + "&views=traffic";
                                    string wazeUrl = "https://waze.com/ul?ll=" + _selectedStore.Locations[0].Geo.lat.ToString() + "," + _selectedStore.Locations[0].Geo.lon.ToString() + "&navigate=yes";
                                    // Item 0 is Google Maps; any other choice uses the Waze link.
                                    if (e2.Which == 0)
                                    {
                                        uri = Android.Net.Uri.Parse(gmapsUrl);
                                    }
                                    else
                                    {
                                        uri = Android.Net.Uri.Parse(wazeUrl);
                                    }
                                    Intent j = new Intent(Intent.ActionView, uri);
                                    StartActivity(j);
                                }
                            );

                            AlertDialog dialog = builder.Create();
                            dialog.Show();


                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                    };


                    StorePhone.Click += (sender, e) =>
                    {
                        try
                        {
                            // ActionDial opens the dialer with the number filled in; it does not
                            // place the call.
                            var uri = Android.Net.Uri.Parse(string.Format("tel:{0}", _selectedStore.Locations[0].Phone));
                            var intent = new Intent(Intent.ActionDial, uri);
                            StartActivity(intent);
                        }
                        catch (Exception ex)
                        {
                            Crashes.TrackError(ex);
                        }
                    };

                    StoreName = FindViewById<TextView>(Resource.Id.selectedstoreTitle);
                    StoreHours = FindViewById<TextView>(Resource.Id.selectedstoreTime);
                    StoreStatus = FindViewById<TextView>(Resource.Id.selectedstoreStatus);
                    StoreDescription = FindViewById<TextView>(Resource.Id.selectedstoreText);
                    StorePickupButton = FindViewById<Button>(Resource.Id.pickupButton);
                    StoreDeliveryButton = FindViewById<Button>(Resource.Id.deliveryButton);
                    StoreEnterButton = FindViewById<Button>(Resource.Id.enterButton);
                    StoreDeliButton = FindViewById<Button>(Resource.Id.deliButton);
                    StoreDeliveryCoverageButton = FindViewById<Button>(Resource.Id.storeDeliveryCoverage);

                    // Each service button closes the panel before entering, so the list is back if
                    // the user returns here.
                    StorePickupButton.Click += (sender, e) =>
                    {
                        HideStore();
                        EnterStore("pickup");
                    };

                    StoreDeliveryButton.Click += (sender, e) =>
                   {
                       HideStore();
                       EnterStore("delivery");
                   };

                   StoreDeliButton.Click += (sender, e) =>
                   {
                       HideStore();
                       EnterStore("deli");
                   };

                    // Unlike the other buttons this leaves the panel open and only opens the
                    // coverage screen for the selected business.
                    StoreDeliveryCoverageButton.Click += (sender, e) =>
                    {
                        DataServices.RegisterInteraction(InteractionType.DeliveryCoverageClicked);
                        var intent = new Intent(this, typeof(DeliveryCoverageActivity));
                        intent.PutExtra("businessId", _selectedStore.Id);
                        StartActivity(intent);
                    };

                    // The only action button shown when the filter is not All. Picker maps to
                    // "picker", Delivery to "delivery", and Pickup or Deli to "pickup".
                    StoreEnterButton.Click += (sender, e) =>
                    {
                        HideStore();
                        if (_filter == StoreFilter.Picker)
                        {
                            EnterStore("picker");
                            return;
                        }

                        EnterStore((_filter == StoreFilter.Delivery) ? "delivery" : "pickup");
                    };

                    _storesLayout = FindViewById<RecyclerView>(Resource.Id.StoresLayout);
                    var layoutManager = new LinearLayoutManager(this, (int) Orientation.Vertical, false);
                    _storesLayout.SetLayoutManager(layoutManager);

                    // Starts empty; SetUp fills its collection.
                    BusinessesAdapter = new BusinessesAdapter(this, new ObservableCollection<PlainBusiness>());

                    _storesLayout.SetAdapter(BusinessesAdapter);


                    _searchLayout = FindViewById<RelativeLayout>(Resource.Id.searchLayout);
                    _searchHistoryLayout = FindViewById<LinearLayout>(Resource.Id.searchHistoryLayout);

                    _selectedStoreLayout = FindViewById<RelativeLayout>(Resource.Id.selectedStoreLayout);
                    // Sized to the screen so the overlay covers the list; a tap on the backdrop
                    // closes the panel.
                    _selectedStoreLayout.LayoutParameters.Height = MainApplication.ScreenHeight;
                    _selectedStoreLayout.Click += (sender, e) => 
                    {
                        HideStore();
                    };

                    RelativeLayout _selectedStoreInfoLayout = FindViewById<RelativeLayout>(Resource.Id.selectedstoreinfoLayout);
                    // A click handler makes the info area clickable, so taps on it are consumed
                    // there and do not reach the backdrop and close the panel.
                    _selectedStoreInfoLayout.Click += (sender, e) => 
                    {
                    };

                    _tagsLayout = FindViewById<LinearLayout>(Resource.Id.tags_layout);

                    // Same overlay scheme as the store panel: screen height, and a tap on the
                    // backdrop closes search.
                    _searchLayout.LayoutParameters.Height = MainApplication.ScreenHeight;
                    _searchLayout.Click += (sender, e) =>
                    {
                        HideSearch();
                    };

                    SearchInput = FindViewById<SearchView>(Resource.Id.inputSearch);
                    SearchInput.SetIconifiedByDefault(false);
                    // The search panel with the history opens when the search box takes the focus.
                    SearchInput.QueryTextFocusChange += (sender, e) =>
                    {
                        if (e.HasFocus)
                        {
                            ShowSearch();
                        }
                    };


                    // Back closes the search overlay first if it is open, otherwise it finishes
                    // the activity.
                    BackButtonOverride = () =>
                    {
                        if (_searchLayout.Visibility == ViewStates.Visible)
                        {
                            HideSearch();
                        }
                        else
                        {
                            Finish();
                        }
                    };

                    LeftBarButtonClick = () =>
                    {
                    };

                    // The query is trimmed and needs at least 3 characters: "ab " trims to "ab",
                    // length 2, and only shows an error toast. Accepted text is upper-cased, added
                    // as a tag if new, appended to the history, then the list is rebuilt and
                    // search closed.
                    SearchInput.QueryTextSubmit += (sender, e) =>
                    {
                        if (SearchInput.Query.Trim().Length >= 3)
                        {
                            if (!_tags.Contains(SearchInput.Query.Trim().ToUpper()))
                            {
                                _tags.Add(SearchInput.Query.Trim().ToUpper());
                            }
                            Helper.StoreSearches.Add(SearchInput.Query.Trim().ToUpper());
                            SetUp();
                            HideSearch();
                        }
                        else
                        {
                            Toast(Resource.String.SearchWordMustHaveMoreThanCharacters, ToastType.Error);
                        }
                    };

                    // Called only after all views and the adapter exist, since SetUp uses the
                    // label, the tags container and the adapter.
                    SetUp();


                    try
                    {
                        // Shows or hides the bottom bar as the list scrolls, based on whether the
                        // list can still scroll.
                        _storesLayout.ViewTreeObserver.ScrollChanged += (sender, e) =>
                        {
                            if (!_storesLayout.CanScrollVertically(1) && !_storesLayout.CanScrollVertically(0))
                            {
                                ShowBottomBarView();
                            }
                            else if (!_storesLayout.CanScrollVertically(1))
                            {
                                HideBottomBarView();
                            }
                            else
                            {
                                ShowBottomBarView();
                            }
                        };
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            _storesLayout.ViewTreeObserver.ScrollChanged += (sender, e) =>
                            {
                                if (!_storesLayout.CanScrollVertically(1) && !_storesLayout.CanScrollVertically(0))
                                {
                                    ShowBottomBarView();
                                }
                                else if (!_storesLayout.CanScrollVertically(1))
                                {
                                    HideBottomBarView();
                                }
                                else
                                {
                                    ShowBottomBarView();
                                }
                            };
                        }
                        catch (Exception e) { }
                    }

                    // Opens the favorite store's panel at once when asked and a favorite is set.
                    if (showFavStore && Helper.FavoriteStore != null)
                    {
                        ShowStore(Helper.FavoriteStore);
                    }

                  

                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // Failures outside the inner wiring block close the screen.
                Finish();
            }
        }

        /// <summary>
        /// Rebuilds the history from Helper.StoreSearches.Searches every time it opens, then shows
        /// the overlay and focuses the search box.
        /// </summary>
        private void ShowSearch()
        {
            _searchHistoryLayout.RemoveAllViews();
            foreach (var search in Helper.StoreSearches.Searches)
            {
                var tv = new TextView(this);
                tv.SetTextColor(Android.Graphics.Color.Black);
                tv.TextSize = 25;
                tv.SetPadding(0, 5, 0, 5);
                tv.Text = search;

                _searchHistoryLayout.AddView(tv);
                tv.Click += (sender, e) =>
                {
                    // SetQuery with submit true fires QueryTextSubmit, so a tapped history entry
                    // goes through the same tag and SetUp path as a typed one.
                    SearchInput.SetQuery(search, true);
                };
            }

            _searchLayout.Visibility = ViewStates.Visible;
            SearchInput.RequestFocus();
        }

        /// <summary>
        /// Clearing focus lets the next focus on the search box raise the focus event again and
        /// reopen the overlay.
        /// </summary>
        private void HideSearch()
        {
            _searchLayout.Visibility = ViewStates.Gone;
            SearchInput.ClearFocus();
        }

        /// <summary>
        /// Set by ShowStore; HideStore animates only once this is true, so calls made before any
        /// store is shown do nothing.
        /// </summary>
        bool isShowingStore;
        /// <summary>
        /// Fills the detail panel from the store and its first location, chooses action buttons by
        /// _filter, then cross-fades from the list to the panel.
        /// </summary>
        public void ShowStore(PlainBusiness store)
        {

            isShowingStore = true;
            _selectedStore = store;

            FFImageLoading.ImageService.Instance.LoadUrl(_selectedStore.BackgroundImage).Into(StoreImage);

            // All icons are hidden first so flags from the previously shown store do not linger.
            pickupIcon.Visibility = ViewStates.Gone;
            deliveryIcon.Visibility = ViewStates.Gone;
            beautyIcon.Visibility = ViewStates.Gone;
            pharmacyIcon.Visibility = ViewStates.Gone;
            cafeteriaIcon.Visibility = ViewStates.Gone;
            floristIcon.Visibility = ViewStates.Gone;
            lotoIcon.Visibility = ViewStates.Gone;
            dentalIcon.Visibility = ViewStates.Gone;
            opticIcon.Visibility = ViewStates.Gone;
            waterIcon.Visibility = ViewStates.Gone;
            electricIcon.Visibility = ViewStates.Gone;


            if (store.Locations[0].IsPickUpAvailable)
            {
                pickupIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].IsDeliveryAvailable)
            {
                deliveryIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasBeautySalon)
            {
                beautyIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasPharmacy)
            {
                pharmacyIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasKitchen)
            {
                cafeteriaIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasFlorist)
            {
                floristIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasLoto)
            {
                lotoIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasDentalOffcie)
            {
                dentalIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasOptic)
            {
                opticIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasWaterPayment)
            {
                waterIcon.Visibility = ViewStates.Visible;
            }
            if (store.Locations[0].HasElectricityPayment)
            {
                electricIcon.Visibility = ViewStates.Visible;
            }

            // Services with no icon of their own above (DriveThru onwards) get a ServiceIconFragment
            // each; the ones of the store shown before are removed first.
            foreach (var icon in _serviceIcons.Where(f => f.View != null))
            {
                StoreServices.RemoveView(icon.View);
            }
            _serviceIcons.Clear();
            if (store.Locations[0].Services != null)
            {
                // Relies on enum order: only services whose value is DriveThru or later get a
                // fragment icon.
                foreach (var service in store.Locations[0].Services.Where(s => s >= StoreService.DriveThru))
                {
                    var fragment = new ServiceIconFragment(service, this);
                    _serviceIcons.Add(fragment);
                    var transaction = SupportFragmentManager.BeginTransaction();
                    transaction.Add(StoreServices.Id, fragment);
                    transaction.Commit();
                }
            }

            StoreName.Text = _selectedStore.Name;
            StoreDescription.Text = _selectedStore.Description;

            StoreImage.DataLocationUri = _selectedStore.BackgroundImage;

            // Picks the first Hours entry for today's day of the week in device local time; none
            // means the store reads as closed today.
            var todayHour = _selectedStore.Locations[0].Hours.FirstOrDefault(h => h.WeekDay == DateTime.Now.DayOfWeek);

            string hours = Resources.GetString(Resource.String.ClosedToday);
            if (todayHour != null)
            {
                // Writes into the store object itself: it accepts orders when delivery or pickup
                // is available.
                _selectedStore.Locations[0].IsAcceptingOrders = _selectedStore.Locations[0].IsDeliveryAvailable ||
                                                                _selectedStore.Locations[0].IsPickUpAvailable;
                // Open and close offsets are added to midnight and shown in 12-hour form, so an
                // OpenHour of 8:30 appears as 08:30 AM and a CloseHour of 20:00 as 08:00 PM.
                hours = string.Format(Resources.GetString(Resource.String.HoursText),
                    (DateTime.Today + (todayHour.OpenHour)).ToString("hh:mm tt"),
                    (DateTime.Today + (todayHour.CloseHour)).ToString("hh:mm tt"));
            }

            if (_selectedStore.IsBeta)
            {
                StoreStatus.SetBackgroundResource(Resource.Drawable.tags_label_beta);
            }

            StoreStatus.Text = (todayHour != null) ? Resources.GetString(Resource.String.OpenedToday) : Resources.GetString(Resource.String.ClosedToday);
            StoreHours.Text = hours;

            // Under filter All, pickup and delivery buttons follow the location flags; the deli
            // button also appears for profiles with beta features or one of two listed account
            // emails.
            if (_filter == StoreFilter.All)
            {
                StorePickupButton.Visibility = _selectedStore.Locations[0].IsPickUpAvailable
                    ? ViewStates.Visible
                    : ViewStates.Gone;
                StoreDeliveryButton.Visibility = _selectedStore.Locations[0].IsDeliveryAvailable
                    ? ViewStates.Visible
                    : ViewStates.Gone;
                if (_selectedStore.Locations[0].IsDeliAvailable ||
                    Helper._fenvolixService.CurrentState.Profile.ShowBetaFeatures ||
                    Helper._fenvolixService.CurrentState.Profile.Email == "qa@vendor.example" ||
                    Helper._fenvolixService.CurrentState.Profile.Email == "beta.user@mail.example")
                {
                    StoreDeliButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    StoreDeliButton.Visibility = ViewStates.Gone;
                }

                StoreEnterButton.Visibility = ViewStates.Gone;
            }
            else
            {
                // Every other filter shows only the Enter button, whose action is chosen by
                // _filter in OnCreate.
                StoreDeliButton.Visibility = ViewStates.Gone;
                StorePickupButton.Visibility = ViewStates.Gone;
                StoreDeliveryButton.Visibility = ViewStates.Gone;
                StoreDeliveryCoverageButton.Visibility = ViewStates.Gone;
                StoreEnterButton.Visibility = ViewStates.Visible;
            }

            // Cross-fade: the list fades to 0 over 200 ms, then the panel fades to 1 over 200 ms
            // and the list is removed from layout.
            var animator = ObjectAnimator.OfFloat(_storesLayout, "alpha", 0);
            animator.SetDuration(200);
            animator.AnimationEnd += (sender, e) =>
            {
                    var animator2 = ObjectAnimator.OfFloat(_selectedStoreLayout, "alpha", 1);
                    animator2.SetDuration(200);
                    animator2.Start();
                _storesLayout.Visibility = ViewStates.Gone;
            };
            animator.Start();
            // Made visible right away at its current alpha; after an earlier HideStore that alpha
            // is 0, so it appears only as the second animation runs.
            _selectedStoreLayout.Visibility = ViewStates.Visible;

        }

        /// <summary>
        /// Reverses ShowStore's cross-fade: the panel fades out, then the list fades back in and
        /// the panel leaves the layout.
        /// </summary>
        public void HideStore()
        {
            if (isShowingStore)
            {
                var animator = ObjectAnimator.OfFloat(_selectedStoreLayout, "alpha", 0);
                animator.SetDuration(200);
                animator.AnimationEnd += (sender, e) =>
                {
                    var animator2 = ObjectAnimator.OfFloat(_storesLayout, "alpha", 1);
                     animator2.SetDuration(200);
                     animator2.Start();
                     _selectedStoreLayout.Visibility = ViewStates.Gone;
                };
                animator.Start();
                // Visible at once but still at alpha 0 from ShowStore, until the second animation
                // raises it.
                _storesLayout.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Handles any Ok result regardless of request code; the favorite picker started in
        /// OnCreate is the only activity started for a result here.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Ok)
            {
                // The picked store arrives as JSON in the Store extra and is deserialized into a
                // PlainBusiness.
                var changedStore = JsonConvert.DeserializeObject<PlainBusiness>(data.GetStringExtra("Store"));
                if(changedStore != null)
                {
                    changeFavStoreLbl.Text = Resources.GetString(Resource.String.HomeChangeStore);
                    Helper.FavoriteStore = changedStore;
                    Toast(Resource.String.AddStorePinSuccessMessage, ToastType.Success);
                    // The server update runs in the background without being awaited, so the panel
                    // shows the new favorite before it finishes; errors from it are swallowed.
                    Task.Run(async () =>
                    {
                        try
                        {
                            await Helper._fenvolixService.SendAsync(new SetFavoriteStoreRequest(changedStore.Id));
                        }
                        catch (Exception ex)
                        {
                        }
                    });
                    ShowStore(Helper.FavoriteStore);
                }
            }
        }

        /// <summary>
        /// All is first and so the default value of _filter; the others are chosen from the Filter
        /// intent extra in OnCreate.
        /// </summary>
        public enum StoreFilter
        {
            All,
            Pickup,
            Delivery,
            Picker,
            Deli
        }
    }
}
