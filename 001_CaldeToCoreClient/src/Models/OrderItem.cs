/*
 * Line item of an order, with pricing, tax percentages and amounts, product identity and flags.
 * Sides and AddOns are themselves lists of OrderItem, so an item can form a tree. The
 * TypeConverter attribute points at OrderItemKeyConverter, which type-descriptor-based conversion
 * uses for this type.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    [TypeConverter(typeof(OrderItemKeyConverter))]
    public class OrderItem
    {        
        public string Id { get; set; }
        public double StateTaxPct { get; set; }
        public double MunTaxPct { get; set; }
        public bool RequiresId { get; set; }
        public decimal Amount { get; set; }
        public string Brand { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Joins the two with a single space. A null Brand adds nothing, which leaves a leading
        /// space before Name.
        /// </summary>
        public string CompleteName => Brand + " " + Name;

        public decimal PriceWithTax { get; set; }
        public string MenuItemId { get; set; }
        public string Upc { get; set; }
        public bool isEBT { get; set; }
        public string ItemImage { get; set; }
        public bool HasRandomWeight { get; set; }
        public string WeightDescriptor { get; set; }
        public List<OrderItem> Sides { get; set; }
        public List<OrderItem> AddOns { get; set; }
        public string OrderId { get; set; }
        public bool IsAlcoholicBeverage { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Uses the current culture's currency format, so 3.5 shows as $3.50 under en-US.
        /// </summary>
        public string FormattedPrice => $"{Price:C}";

        public decimal ExtendedPrice { get; set; }
        public string PriceDescription { get; set; }
        public decimal MunicipalTax { get; set; }
        public decimal StateTax { get; set; }
        public ApplicablePricing PriceRule { get; set; }
        public ApplicableTax TaxRule { get; set; }
        public string SpecialInstruction { get; set; }
        public MenuItemType Type { get; set; }
        public bool IsVoided { get; set; }
    }
}
