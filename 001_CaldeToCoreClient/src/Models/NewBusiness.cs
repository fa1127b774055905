/*
 * Describes a business as the client receives it, with its menu, opening hours and locations as
 * nested types. Most members are plain settable properties. A few read-only properties work out
 * display text or state from the stored values each time they are read, and none of them cache a
 * result. Location.IsOpen checks the location's hours against the local clock. Hour.Consolidated
 * and the distance and phone properties turn stored values into display strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Helpers;

namespace CaldeTo.Core.Client.Models
{
    public class NewBusiness
    {
        public string Id { get; set; }
        public bool AllowDelivery { get; set; }
        public string Description { get; set; }
        public string OwnerEmail { get; set; }
        public string WebUrl { get; set; }
        public bool AllowTakeOut { get; set; }
        public string BackgroundImage { get; set; }
        public CostRating CostRating { get; set; }
        public string FacebookUrl { get; set; }
        public string InstagramUrl { get; set; }
        public string LogoImage { get; set; }
        public decimal MinimumOrderAmount { get; set; }
        public string Name { get; set; }
        public bool PricesIncludeTax { get; set; }
        public string TwitterUrl { get; set; }
        public bool IsBeta { get; set; }
        public Menu ActiveMenu { get; set; }
        public List<Location> locations { get; set; }

        public class Menu
        {
            public string Description { get; set; }
            public List<MenuItem> Items { get; set; }
            public string Name { get; set; }
            public string CreatedAt { get; set; }
            public string Id { get; set; }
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
            /// <summary>
            /// Only the Hours and Minutes of each TimeSpan are used. They are placed on a fixed
            /// calendar date only so the "h:mm tt" format can render them, so seconds and whole
            /// days are dropped. Example: WeekDay Monday, OpenHour 09:30 and CloseHour 17:00 give
            /// "Monday: 9:30 AM - 5:00 PM" under an English culture.
            /// </summary>
            public string Consolidated => WeekDay + ": " +
                                          $"{new DateTime(2016, 1, 1, OpenHour.Hours, OpenHour.Minutes, 0):h:mm tt}" +
                                          " - " +
                                          $"{new DateTime(2016, 1, 1, CloseHour.Hours, CloseHour.Minutes, 0):h:mm tt}";
        }

        public class Location
        {
            public string Id { get; set; }
            public string Address1 { get; set; }
            public string Address2 { get; set; }
            public double DistanceInMiles { get; set; }

            /// <summary>
            /// The value is rounded to one decimal place by the format string, so 2.36 becomes "2.4
            /// mi". The decimal separator follows the current culture.
            /// </summary>
            public string FormattedDistanceinMiles => $"{DistanceInMiles:0.0}" + " mi";

            public string DirectionsText { get; set; }
            public Geo Geo { get; set; }
            public bool HasSeatedDinning { get; set; }
            public List<Hour> Hours { get; set; }
            public bool IsDeliveryAvailable { get; set; }
            public bool IsTakeOutAvailable { get; set; }
            public string Name { get; set; }
            public object OperatingHours { get; set; }
            public string OrderEmail { get; set; }
            public string OrderPhone { get; set; }
            public string Phone { get; set; }

            public string FormattedPhone => Formatter.GetFormattedPhoneNumber(Phone);

            public bool ReceiveEmail { get; set; }
            public bool ReceiveSms { get; set; }
            public int Status { get; set; }
            public bool IsAcceptingOrders { get; set; }

            /// <summary>
            /// Recomputed from Hours and the current local time on every read, so the result can
            /// change between reads even when no property has been set.
            /// </summary>
            public bool IsOpen => DetermineOpenStatus(Hours);

            /// <summary>
            /// A null or empty list means closed. Otherwise the first Hour whose WeekDay matches
            /// today's local weekday is used, so any later entries for the same day are ignored. A
            /// day with no entry also counts as closed. The open test itself is left to the
            /// IsBetween extension, using that entry's open and close times.
            /// </summary>
            private bool DetermineOpenStatus(List<Hour> hoursList)
            {
                if (hoursList == null || hoursList.Count <= 0)
                    return false;

                var selectedHour = hoursList.FirstOrDefault(p => p.WeekDay == DateTime.Now.DayOfWeek);

                if (selectedHour == null ||
                    !DateTime.Now.IsBetween(selectedHour.OpenHour, selectedHour.CloseHour))
                    return false;

                return true;

            }
        }
    }
}
