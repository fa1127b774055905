/*
 * A product entry in a top-products report, with its count and sales amount.
 */
namespace CaldeTo.Core.Client.Models
{
    public class TopProduct
    {
        public string Name { get; set; }
        public string Brand { get; set; }
        public string Description { get; set; }
        public int count { get; set; }
        public decimal Sales { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Returns the same fixed text for every instance; nothing assigned elsewhere changes it.
        /// </summary>
        public string BusinessName { get { return "[Business Name]"; } }

    }
}
