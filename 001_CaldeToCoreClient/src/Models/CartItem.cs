namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// Holds a given CartObject within the CartSet List to dictate what
    /// items the cart objects hold. As of 12/8/2017 only items ids and
    /// the amount of items with that Id are kept. (No Name or Pricing data
    /// is kept)
    /// </summary>
    public class CartItem
    {
        /// <summary>
        /// Holds the ItemId of the given CartItem
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// Represents the amount of times that a given item, a Cart Item Object, is added to the Cart List.
        /// This can either be 0, which constitutes the item having been deleted from the Cart, or a positive
        /// integer to denoting how many copies of a given CartItem are contained in a CartObject List.
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// The tax rates are stored per line, so the totals can be worked out without the menu
        /// item.
        /// </summary>
        public bool IsAltPrice { get; set; }
        public double StateTaxPct { get; set; }
        public double MunTaxPct { get; set; }

        /// <summary>
        /// The spelling of Instrcutions is the serialised field name; renaming it changes the JSON
        /// key.
        /// </summary>
        public string Instrcutions { get; set; }
    }
}
