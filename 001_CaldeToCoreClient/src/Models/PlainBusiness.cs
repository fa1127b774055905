/*
 * Describes a business as the client receives it: ordering options, minimums, images, links, its
 * active menu and its locations, with nested types for menus, grouped menu items, coordinates,
 * opening hours and locations. Most members are plain settable properties. The computed ones
 * (CostRatingText, Hour.Consolidated, Location.FormattedDistanceinMiles, FormattedPhone and
 * IsOpen) derive display text or open status from the stored values each time they are read, and
 * keep no state of their own.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;

    using CaldeTo.Core.Client.Enums;
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Helpers;
    using System.Linq;

    public class PlainBusiness
    {
        public string Id { get; set; }
        public bool AllowDelivery { get; set; }
        public string Description { get; set; }
        public bool AllowPickUp { get; set; }
        public string BackgroundImage { get; set; }
        public string MenuHeaderImage { get; set; }
        public CostRating CostRating { get; set; }
        public string FacebookUrl { get; set; }
        public string WebUrl { get; set; }
        public string InstagramUrl { get; set; }
        public string LogoImage { get; set; }
        public decimal MinimumPickupOrderAmount { get; set; }
        public decimal MinimumDeliveryOrderAmount { get; set; }
        public decimal MinimumDeliPickupOrderAmount { get; set; }
        public decimal MinimumDeliDeliveryOrderAmount { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public bool PricesIncludeTax { get; set; }
        public string TwitterUrl { get; set; }
        public bool IsBeta { get; set; }

        public Menu ActiveMenu { get; set; }
        public List<Location> Locations { get; set; }

        public string CostRatingText
        {
            // Enum ToString yields the member name, or the number itself if CostRating holds a
            // value the enum does not define.
            get { return this.CostRating.ToString(); }
        }

        /// <summary>
        /// Not created by the class, so it stays null until a caller assigns it.
        /// </summary>
        public ObservableCollection<Grouping<string, MenuItem>> GroupedItems { get; set; }

        /// <summary>
        /// An observable collection tagged with a Key, so a list view can show its items under one
        /// header per key; it also keeps a plain List copy of the items it was built with.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T>
        {
            public K Key { get; private set; }
            public List<T> List { get; set; }

            /// <summary>
            /// Copies each item, in order, into both the observable collection and a new List. The
            /// two are separate lists, so items added to the collection later do not appear in
            /// List. A null items sequence throws at the foreach.
            /// </summary>
            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                List<T> operationReportItems = new List<T>();
                foreach (var item in items)
                {
                    // Adding through the protected Items list fills the collection without raising
                    // CollectionChanged, which is harmless here because nothing can have
                    // subscribed yet.
                    this.Items.Add(item);
                    operationReportItems.Add(item);
                }

                List = operationReportItems;
            }
        }

        public class Menu
        {
            public string Description { get; set; }
            public ObservableCollection<MenuItem> Items { get; set; }
            public string Name { get; set; }
            public int ItemCount { get; set; }
            public string CreatedAt { get; set; }
            public string Id { get; set; }

            /// <summary>
            /// Menu creates neither Items nor ItemsGrouped, so both stay null until assigned.
            /// </summary>
            public ObservableCollection<Grouping<string, MenuItem>> ItemsGrouped { get; set; }
        }

        public class Geo
        {
            public double lat { get; set; }
            public double lon { get; set; }
        }

        public class Hour
        {
            public TimeSpan OpenHour { get; set; }
            public TimeSpan CloseHour { get; set; }
            public DayOfWeek WeekDay { get; set; }
            public string CreatedAt { get; set; }
            public string Id { get; set; }

            public string Consolidated
            {
                // Builds text such as "Monday: 8:30 AM - 5:00 PM" for OpenHour 08:30 and CloseHour
                // 17:00. The fixed calendar day only carries the time for formatting, only hours
                // and minutes are used, and the AM/PM designators follow the current culture.
                get { return this.WeekDay.ToString() + ": " + string.Format("{0:h:mm tt}", new DateTime(2016, 1, 1, OpenHour.Hours, OpenHour.Minutes, 0)) + " - " + string.Format("{0:h:mm tt}", new DateTime(2016, 1, 1, CloseHour.Hours, CloseHour.Minutes, 0)); }
            }
        }

        public class Location
        {
            /// <summary>
            /// Only Charities is created here; Services and Hours start null, which IsOpen
            /// tolerates.
            /// </summary>
            public Location()
            {
                this.Charities = new List<Charity>();
            }

            public bool SubsSelectedByDefault { get; set; }
            public bool IsDeliAvailable { get; set; }
            public List<StoreService> Services { get; set; }
            public bool ShowCustomDepartment01 { get; set; }
            public bool ShowCustomDepartment02 { get; set; }
            public bool ShowCustomDepartment03 { get; set; }
            public bool ShowCustomDepartment04 { get; set; }
            public bool ShowCustomDepartment05 { get; set; }
            public bool ShowCustomDepartment06 { get; set; }
            public int AdditionalOrderItemsLimit { get; set; }
            public string SyvatorCatalogName { get; set; }
            public string CustomDepartment01Name { get; set; }
            public string CustomDepartment02Name { get; set; }
            public string CustomDepartment03Name { get; set; }
            public string CustomDepartment04Name { get; set; }
            public string CustomDepartment05Name { get; set; }
            public string CustomDepartment06Name { get; set; }
            public bool ShowRecentlyAddedDepartment { get; set; }
            public bool ShowOffersDepartment { get; set; }
            public bool ShowSponsoredDepartment { get; set; }
            public bool ShowHealthyDepartment { get; set; }
            public bool ShowMadeLocallyDepartment { get; set; }
            public bool ShowSyvatorCatalogDepartment { get; set; }
            public bool HasPharmacy { get; set; }
            public bool HasKitchen { get; set; }
            public bool HasFlorist { get; set; }
            public bool HasBeautySalon { get; set; }
            public bool HasLoto { get; set; }
            public bool HasWaterPayment { get; set; }
            public bool HasElectricityPayment { get; set; }
            public bool HasOptic { get; set; }
            public bool HasDentalOffcie { get; set; }
            public bool HasSeatedDinning { get; set; }


            public string Id { get; set; }

            public string Address1 { get; set; }
            public string Address2 { get; set; }
            public double DistanceInMiles { get; set; }
            public string FormattedDistanceinMiles
            {
                get
                {
                    // Rounds to one decimal place and appends the unit, so 2.46 becomes "2.5 mi";
                    // the decimal separator follows the current culture.
                    return string.Format("{0:0.0}", this.DistanceInMiles) + " mi";
                }
            }

            public string DirectionsText { get; set; }
            public Geo Geo { get; set; }
            public List<Hour> Hours { get; set; }
            public bool IsDeliveryAvailable { get; set; }
            public int PickupStartHour { get; set; }
            public int PickupEndHour { get; set; }
            public int DeliveryStartHour { get; set; }
            public int DeliveryEndHour { get; set; }
            public bool IsAcceptingOrders { get; set; }
            public int PickupBuffer { get; set; }
            public int DeliveryBuffer { get; set; }
            public bool IsPickUpAvailable { get; set; }
            public string Name { get; set; }
            public object OperatingHours { get; set; }
            public string OrderEmail { get; set; }
            public string OrderPhone { get; set; }
            public string Phone { get; set; }
            public string FormattedPhone
            {
                get
                {
                    // Delegates to Formatter.GetFormattedPhoneNumber on every read; whatever that
                    // returns for a null or empty Phone is passed through unchanged.
                    return Formatter.GetFormattedPhoneNumber(this.Phone);
                }
            }
            public bool ReceiveEmail { get; set; }
            public bool ReceiveSms { get; set; }
            public int Status { get; set; }
            public bool HasAthMovilPayment { get; set; }
            public bool HasPaypalPayment { get; set; }
            public bool HasCODPayment { get; set; }
            public bool AcceptsEBT { get; set; }
            public string AthMovilToken { get; set; }
            public string AthMovilPath { get; set; }
            public bool AllowAthMovilInSelfCheckout { get; set; }
            public bool ShowCharities { get; set; }
            public List<Charity> Charities { get; set; }
            public string PaypalMerchantName { get; set; }
            public string PaypalClientId { get; set; }
            public bool ValidateOutsBeforeCheckout { get; set; }

            /// <summary>
            /// Evaluated afresh against the device's local clock on every read, so its value can
            /// change between reads without any property changing.
            /// </summary>
            public bool IsOpen
            {
                get
                {
                    return DetermineOpenStatus(this.Hours);
                }
            }

            /// <summary>
            /// Returns false for a null or empty list, or when no entry matches today's weekday.
            /// When several entries share a weekday, only the first is checked. The time test
            /// itself is left to the IsBetween extension, using that entry's OpenHour and
            /// CloseHour.
            /// </summary>
            bool DetermineOpenStatus(List<Hour> hoursList)
            {
                if (hoursList != null && hoursList.Count > 0)
                {
                    Hour currentWeekDay = hoursList.FirstOrDefault(p => p.WeekDay == DateTime.Now.DayOfWeek);

                    if ((currentWeekDay != null) && (DateTime.Now.IsBetween(currentWeekDay.OpenHour, currentWeekDay.CloseHour)))
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }

            public decimal PickupFee { get; set; }
            public decimal PickupFeeMultiple { get; set; }
            public FeeType PickupFeeType { get; set; }
            public bool HasBenefitsCardPayment { get; set; }
        }
    }
}
