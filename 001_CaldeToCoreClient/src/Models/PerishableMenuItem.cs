/*
 * Purchased perishable product with its purchase and expiration dates, display fields, and a full
 * MenuItem reference.
 */
using System;

namespace CaldeTo.Core.Client.Models
{
    public class PerishableMenuItem
    {
        public string ItemId { get; set; }
        public string Brand { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ItemImage { get; set; }
        public DateTime PurchaseDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public MenuItem Item { get; set; }
    }
}
