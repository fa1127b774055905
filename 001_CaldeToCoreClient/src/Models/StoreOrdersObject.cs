/*
 * Pairs active and completed order lists, which both start null.
 */
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class StoreOrdersObject
    {
        public List<Order> Active { get; set; }
        public List<Order> Completed { get; set; }
    }
}
