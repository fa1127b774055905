/*
 * App-wide settings the client reads: support contacts, per-platform app links and current
 * versions, tax rates, delivery thresholds and costs, PayPal settings, feature switches, the
 * signed-in profile and the current store's departments. Only Departments and
 * QuarantineLicensePlatePopup get initial values. Every other property keeps its type's default
 * (false, zero, null or the minimum DateTime) until set.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;
    using System.Collections.Generic;

    public class StateVariable
    {
        public string SupportPhone { get; set; }
        public string SupportEmail { get; set; }
        public bool SendAnalyticsToApi { get; set; }
        public string DeliveryTaxUrl { get; set; }
        public string AvailableStoresImage { get; set; }
        public string AndroidAppUrl { get; set; }
        public string CurrentAndroidVersion { get; set; }
        public bool DeliveryAvailability { get; set; }
        public int DeliveryDistanceThreshold { get; set; }
        public int DeliveryTimeCushion { get; set; }
        public DateTime LastTermsDate { get; set; }
        public double MinimumDeliveryCost { get; set; }
        public double MunicipalTax { get; set; }
        public bool CalculateDeliveryTax { get; set; }
        public MeUser Profile { get; set; }
        public int SearchRadius { get; set; }
        public double StateTax { get; set; }
        public double TakeOutMargin { get; set; }
        public double TotalTax { get; set; }
        public bool UsePaypalSandbox { get; set; }
        public string PaypalClientId { get; set; }
        public string PaypalMerchantName { get; set; }
        public string CurrentiOSVersion { get; set; }
        public string CurrentWPVersion { get; set; }
        public string WPAppUrl { get; set; }
        public string iOSAppUrl { get; set; }
        public bool ShowRewards { get; set; }
        public bool ShowFriends{ get; set; }
        public bool ShowShareCart { get; set; }
        public bool ShowSearchSuggestions { get; set; }
        public bool RequireClientSignature { get; set; }
        /// <summary>
        /// Defaults to true, unlike the other flags here, so it stays on unless something sets it
        /// to false.
        /// </summary>
        public bool QuarantineLicensePlatePopup { get; set; } = true;
        public bool McsCoversDeliveryFee { get; set; }
        public bool BypassPickupMinimum { get; set; }
        public bool BypassDeliveryMinimum { get; set; }
        /// <summary>
        /// The current store's departments with their sections. Starts empty, so a payload that
        /// leaves it out reads the first department and section as null.
        /// </summary>
        public DepartmentList Departments { get; set; } = new DepartmentList();

        /// <summary>
        /// The departments, wrapped in Items as the payload sends them.
        /// </summary>
        public class DepartmentList
        {
            /// <summary>
            /// Created empty so Items can be enumerated on a fresh DepartmentList without a null
            /// check.
            /// </summary>
            public List<Department> Items { get; set; } = new List<Department>();
        }

        /// <summary>
        /// A department and the sections under it.
        /// </summary>
        public class Department
        {
            public string Id { get; set; }
            /// <summary>
            /// Has no initial value, so it stays null unless set.
            /// </summary>
            public List<MenuSection> Sections { get; set; }
        }
    }
}
