using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// Defines all values relative to the business owner profile for the deliveries inside a business.
    /// </summary>
    public class DeliveryProfile
    {
        /// <summary>
        /// Contains the status of a given User profile
        /// </summary>
        public DeliveryProfileStatus Status { get; set; }
    }
}
