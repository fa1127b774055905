/*
 * Record of an order moving from PreStatus to PostStatus. It holds the approver's id, the
 * creation, modified and start times, and an integer DateDiff whose unit this type does not state.
 */
using System;
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    public class OrderLog
    {
        public string Id { get; set; }
        public int OrderId { get; set; }
        public OrderStatus PreStatus { get; set; }
        public OrderStatus PostStatus { get; set; }
        public int ApprovedId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public DateTime? StartDate { get; set; }
        public int DateDiff { get; set; }
    }
}
