using System;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// This is a single cloud cart object. It attaches a customer, item id and its amount in the database.
    /// </summary>
    public class CloudCartItem
    {
        /// <summary>
        /// Amount is a decimal here but a double in CartItem, so converting between them can round.
        /// </summary>
        public string MenuItemId { get; set; }
        public decimal Amount { get; set; }
        public string CustomerId { get; set; }
        public string BusinessId { get; set; }
        public DateTime CreatedAt { get; set; }
        public string Id { get; set; }
    }
}
