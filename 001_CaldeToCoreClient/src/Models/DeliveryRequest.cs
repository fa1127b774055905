/*
 * Carries one runner delivery for display: the store, the customer and driver, the confirmation
 * code and status, and desired and delivered times that may be null.
 */
using System;
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// A delivery assigned to a runner.
    /// </summary>
    public class DeliveryRequest
    {
        public string Id { get; set; }
        public DateTime Date { get; set; }
        public string BusinessName { get; set; }
        public string ConfirmationCode { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPic { get; set; }
        public string DriverName { get; set; }
        public DateTime? DesiredDateTime { get; set; }
        public DateTime? DeliveredDateTime { get; set; }
        public OrderStatus OrderStatus { get; set; }
    }
}
