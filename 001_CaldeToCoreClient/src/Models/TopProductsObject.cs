/*
 * A list of top products, together with total, visible and unavailable product counts.
 */
namespace CaldeTo.Core.Client.Models
{
    using System.Collections.Generic;

    public class TopProductsObject
    {
        public List<TopProduct> TopProducts { get; set; }
        public int TotalProducts { get; set; }
        public int TotalVisibleProducts { get; set; }
        public int TotalUnavailableProducts { get; set; }

    }
}
