/*
 * Links one user to one business and holds that user's rights there. UserId and BusinessId name
 * the two sides, and Id names the link itself. Each Can and Get flag is a bool, so it reads false
 * when unset.
 */
using System;

namespace CaldeTo.Core.Client.Models
{
    public class BusinessProfile
    {
        public string UserId { get; set; }
        public string ImageUrl { get; set; }
        public string Email { get; set; }

        public string CompleteName { get; set; }

        // Id of the business
        public string BusinessId { get; set; }

        /// <summary>
        /// IsAdmin and IsActive are stored apart from the Can flags; nothing in this class makes
        /// IsAdmin imply any of them.
        /// </summary>
        public bool IsAdmin { get; set; }
        public bool IsActive { get; set; }

        public bool CanViewOffersInApp { get; set; }
        public bool CanViewAnalytics { get; set; }
        public bool CanCreateMenuItems { get; set; }
        public bool CanEditMenuItems { get; set; }
        public bool CanEditPrice { get; set; }
        public bool CanEditStore { get; set; }
        public bool CanEditOrders { get; set; }
        public bool CanEditLocation { get; set; }
        public bool CanProvideCredit { get; set; }
        public bool CanCancelOrders { get; set; }
        public bool CanEditUsers { get; set; }
        /// <summary>
        /// GetNotifications sits beside the three specific notification flags, and this class does
        /// not tie them together.
        /// </summary>
        public bool GetNotifications { get; set; }
        public bool GetPickUpNotifications { get; set; }
        public bool GetDeliveryNotifications { get; set; }
        public bool GetOrderNotifications { get; set; }

        public DateTime CreatedAt { get; set; }
        public string Id { get; set; } // Id of the profile link
    }
}
