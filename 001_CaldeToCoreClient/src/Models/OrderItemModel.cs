/*
 * Builds an order line item from a MenuItem by copying its identity, tax, quantity and weight
 * fields and picking either the regular or the alternate price from the item's first pricing
 * entry. Prices are rounded to two decimals with midpoints rounded away from zero, and display
 * strings prefix a dollar sign. Add-ons, requirements and sides are lists of the same type, so one
 * line item can form a tree of items. Only Amount raises PropertyChanged. Members marked
 * JsonIgnore are left out of Newtonsoft serialization.
 */
using System;
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class OrderItemModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Creates the three child lists so a new instance never starts with null collections.
        /// </summary>
        public OrderItemModel()
        {
            Requirements = new List<OrderItemModel>();
            Sides = new List<OrderItemModel>();
            AddOns = new List<OrderItemModel>();
        }

        /// <summary>
        /// Only ItemPricings[0] is read, so the list must hold at least one entry or the index
        /// access throws.
        /// </summary>
        public OrderItemModel(MenuItem item, bool altPrice)
        {
            Requirements = new List<OrderItemModel>();
            Sides = new List<OrderItemModel>();
            AddOns = new List<OrderItemModel>();
            StepAmount = item.StepAmount;
            ItemId = item.Id;
            Name = item.Name;
            MinQuantity = item.MinQuantity;
            Description = item.Description;
            isEBT = item.isEBT;
            TaxRule = item.TaxRule;
            IsAlcoholicBeverage = item.IsAlcoholicBeverage;
            RequiresId = item.RequiresId;
            ItemImage = item.ImageUrl;
            Brand = item.Brand;
            WeightType = item.WeightType;
            AltPrice = altPrice;
            MunTaxPct = item.MunTaxPct;
            StateTaxPct = item.StateTaxPct;
            // With altPrice true, Price comes from AltPrice and PriceWithTax is not set, so it
            // stays 0. For example, an AltPrice of 2.345 rounds to 2.35 under AwayFromZero, where
            // banker's rounding would give 2.34.
            if (altPrice)
            {
                if (item.HasRandomWeight)
                {
                    // Under alternate pricing a random-weight item is always described in pounds,
                    // whatever its own WeightType is.
                    WeightDescriptor = Enums.RandomWeightType.LB.ToString();
                }
                else
                {
                    WeightDescriptor = string.Empty;
                }
                
                Price = Math.Round(Convert.ToDecimal(item.ItemPricings[0].AltPrice), 2, MidpointRounding.AwayFromZero);
                // Replaces the WeightType copied earlier from the item, so alternate pricing
                // always reports LB.
                WeightType = Enums.RandomWeightType.LB;
            }
            else
            {
                if (item.HasRandomWeight)
                {
                    WeightDescriptor = item.WeightType.ToString();
                }
                else
                {
                    WeightDescriptor = string.Empty;
                }
                
                Price = Math.Round(Convert.ToDecimal(item.ItemPricings[0].Price), 2, MidpointRounding.AwayFromZero);
                // PriceWithTax is filled only on the regular-price path.
                PriceWithTax = Math.Round(Convert.ToDecimal(item.ItemPricings[0].PriceWithTax), 2, MidpointRounding.AwayFromZero);
                WeightType = item.WeightType;

            }
            HasRandomWeight = item.HasRandomWeight;
            MaxQuantity = item.MaxQuantity;
            RequiresId = item.RequiresId;
            ItemImage = item.ImageUrl;
            PriceDescription = item.ItemPricings[0].InternalDescription;
        }

        public bool AcceptsSubstitute { get; set; }

        public double StateTaxPct { get; set; }

        public double MunTaxPct { get; set; }
        public TimeSpan EstimatedPrepTime { get; set; }

        public bool RequiresId { get; set; }

        public string PricingId { get; set; }
        public decimal Price { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public decimal PriceWithTax { get; set; }
        public string Description { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string PriceDescription { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string InternalDescription { get; set; }
        public Enums.ApplicablePricing PriceMethod { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public string PriceMethodText { get; set; }

        /// <summary>
        /// Price 3.5 renders as "$3.50". The decimal separator follows the current culture, but the
        /// dollar sign is fixed.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string FormattedPrice
        { get { return "$" + string.Format("{0:0.00}", Convert.ToDecimal(Price)); } }
        [Newtonsoft.Json.JsonIgnore]
        public string FormattedPriceWithTax
        {
            get { return "$" + string.Format("{0:0.00}", Convert.ToDecimal(PriceWithTax)); }
        }
        public Enums.ApplicableTax TaxRule { get; set; }
        public decimal StepAmount { get; set; }
        public decimal MunicipalTax { get; set; }
        public decimal StateTax { get; set; }
        public string ItemId { get; set; }

        public decimal MaxQuantity { get; set; }
        public decimal MinQuantity { get; set; }
        public string WeightDescriptor { get; set; }


        public bool HasRandomWeight { get; set; }

        public Enums.RandomWeightType WeightType { get; set; }

        public Enums.MenuItemType Type { get; set; }

        public string GroupDescriptor { get; set; }
        public string Brand { get; set; }
        public bool isEBT { get; set; }
        /// <summary>
        /// Private storage behind Amount, so the public setter can compare values and notify.
        /// </summary>
        private decimal _amount { get; set; }
        public decimal Amount
        {
            get
            {
                return _amount;
            }
            set
            {
                // Setting the same value again raises no event, so bound views are not refreshed
                // needlessly.
                if (value != _amount)
                {
                    _amount = value;
                    // CallerMemberName supplies "Amount" as the property name.
                    NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Child line items that share this class, so each child can have its own nested add-ons,
        /// requirements and sides.
        /// </summary>
        public List<OrderItemModel> AddOns { get; set; }
        public List<OrderItemModel> Requirements { get; set; }
        public List<OrderItemModel> Sides { get; set; }
        public string SpecialInstruction { get; set; }

        public bool AltPrice { get; set; }
        public string BusinessId { get; set; }

        public bool IsAlcoholicBeverage { get; set; }

        public string Name { get; set; }
        public int OrderingId { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool IsAddOn { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public string AssociatedItemId { get; set; }
        public string PriceDesc { get; set; }
        public string ItemImage { get; set; }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the calling member. The null-conditional call does nothing
        /// when there are no subscribers.
        /// </summary>
        private void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Has the same effect as OnPropertyChanged but uses an explicit null check. Amount's
        /// setter is its only caller.
        /// </summary>
        private void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
