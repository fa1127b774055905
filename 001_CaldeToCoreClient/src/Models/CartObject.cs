using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// Since the Cart is now a CloudCart a full cart request will give this object where
    /// a Cart List is no longer the correct leveled data object
    /// </summary>
    public class CartObject
    {
        /// <summary>
        /// The List of Cart Items (item ids and quantity)
        /// </summary>
        public List<CartItem> CartItems { get; set; }

        /// <summary>
        /// The store this cart is being constructed for (only one cart per store)
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// Starts with an empty list so that items can be added without a null check.
        /// </summary>
        public CartObject()
        {
            CartItems = new List<CartItem>();
        }
    }
}
