/*
 * Holds one catalog item as Newtonsoft.Json maps it from and to the server's JSON: names and
 * descriptions, a list of price tiers, option lists, promo dates and prices, tax rule, and many
 * yes/no flags. Most members are plain mapped properties. The computed getters derive display
 * text, search text and unit prices from those fields, falling back to other fields when
 * ItemPricings is null or empty. JsonIgnore marks the client-only values, while MultiplePrices,
 * CheckId and Option.Type are getter-only yet still mapped, so they are written out but cannot
 * take a value from incoming JSON. The nested classes describe price tiers, option groups,
 * selectable options and option headers referenced by the item's lists.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Runtime.CompilerServices;

using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Helpers;

using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Models
{
    /// <summary>
    /// Implements INotifyPropertyChanged for UI binding, but the auto-properties have plain setters
    /// and none of them calls OnPropertyChanged, so changing a value here raises no event by
    /// itself.
    /// </summary>
    public class MenuItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Price tiers for the item; several getters below treat index 0 as the primary tier and
        /// check for null and empty before using it.
        /// </summary>
        [JsonProperty("itemPricings")]
        public List<ItemPricing> ItemPricings { get; set; }

        [JsonProperty("variableSelect")]
        public bool VariableSelect { get; set; }

        [JsonProperty("assignedAt")]
        public DateTime? AssignedAt { get; set; }

        /// <summary>
        /// The six custom flags use JSON keys identical to the property names, so renaming a
        /// property here needs no change on the wire.
        /// </summary>
        [JsonProperty("CustomBooleanProperty01")]
        public bool CustomBooleanProperty01 { get; set; }

        [JsonProperty("CustomBooleanProperty02")]
        public bool CustomBooleanProperty02 { get; set; }

        [JsonProperty("CustomBooleanProperty03")]
        public bool CustomBooleanProperty03 { get; set; }

        [JsonProperty("CustomBooleanProperty04")]
        public bool CustomBooleanProperty04 { get; set; }

        [JsonProperty("CustomBooleanProperty05")]
        public bool CustomBooleanProperty05 { get; set; }

        [JsonProperty("CustomBooleanProperty06")]
        public bool CustomBooleanProperty06 { get; set; }

        [JsonProperty("display_template")]
        public MenuItemDisplayTemplate DisplayTemplate { get; set; }

        [JsonProperty("businessId")]
        public string BusinessId { get; set; }

        [JsonProperty("businessName")]
        public string BusinessName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Newtonsoft reads a TimeSpan from its standard text form, such as "00:15:00" for fifteen
        /// minutes.
        /// </summary>
        [JsonProperty("estimatedPrepTime")]
        public TimeSpan EstimatedPrepTime { get; set; }

        [JsonIgnore]
        public string PrepTimeString
        {
            get
            {
                // TotalMinutes is a double formatted with the current culture, so 15 minutes gives
                // "15" and 90 seconds gives "1.5" (or "1,5" under a comma-decimal culture).
                return EstimatedPrepTime.TotalMinutes.ToString();
            }
        }

        [JsonProperty("imageUrl")]

        public string ImageUrl { get; set; }

        [JsonProperty("image_thumbnail")]
        public string ImageThumbnail { get; set; }

        [JsonIgnore]
        public string CompleteName
        {
            get
            {
                // A null part turns into an empty string in the concatenation, so a null Brand
                // gives a leading space, as in " Rice Long grain".
                return Brand + " " + Name + " " + Description;
            }
            
        }

        [JsonIgnore]
        public string SearchString
        {
            get
            {
                // Rebuilt on every read from five fields, with null parts treated as empty.
                // RemoveSpanishChars runs before ToLower, and ToLower follows the current culture,
                // so the matching side should be normalized the same way.
                return (Brand + " " + Name + " " + Description + " " + SearchTerms + " " + SectionName).RemoveSpanishChars().ToLower();
            }
        }

        [JsonProperty("SavingsInPercent")]
        public decimal SavingsInPercent { get; set; }

        [JsonProperty("SavingsInDollars")]
        public decimal SavingsInDollars { get; set; }

        [JsonProperty("step_amount")]
        public decimal StepAmount { get; set; }

        [JsonProperty("brand")]
        public string Brand { get; set; }

        [JsonProperty("itemName")]
        public string Name { get; set; }

        [JsonProperty("optionsText")]
        public string OptionsText { get; set; }

        [JsonProperty("hasactivepromo")]
        public bool HasActivePromo { get; set; }

        [JsonProperty("Ordering")]
        public int Ordering { get; set; }

        [JsonProperty("MaxQuantity")]
        public decimal MaxQuantity { get; set; }

        [JsonProperty("MinQuantity")]
        public decimal MinQuantity { get; set; }

        [JsonProperty("SearchTerms")]
        public string SearchTerms { get; set; }

        [JsonProperty("LastPurchasedDateTime")]

        public DateTime? LastPurchasedDateTime { get; set; }

        [JsonProperty("PurchaseCount")]
        public int PurchaseCount { get; set; }

        [JsonProperty("IsSponsored")]

        public bool IsSponsored { get; set; }

        [JsonProperty("IsWishList")]

        public bool IsWishList { get; set; }

        [JsonProperty("MadeLocally")]
        public bool MadeLocally { get; set; }

        [JsonProperty("SyvatorCatalog")]
        public bool SyvatorCatalog { get; set; }

        [JsonProperty("StateTaxPct")]
        public double StateTaxPct { get; set; }

        [JsonProperty("MunTaxPct")]
        public double MunTaxPct { get; set; }

        [JsonProperty("IsHealthy")]
        public bool IsHealthy { get; set; }

        [JsonProperty("IsGrassFed")]
        public bool IsGrassFed { get; set; }

        [JsonProperty("IsAllNatural")]
        public bool IsAllNatural { get; set; }

        [JsonProperty("IsLactoseFree")]
        public bool IsLactoseFree { get; set; }

        [JsonProperty("IsSugarFree")]
        public bool IsSugarFree { get; set; }

        [JsonProperty("IsKeto")]
        public bool IsKeto { get; set; }

        [JsonProperty("IsOrganic")]
        public bool IsOrganic { get; set; }

        [JsonProperty("IsVegan")]
        public bool IsVegan { get; set; }

        [JsonProperty("IsVegetarian")]
        public bool IsVegetarian { get; set; }

        [JsonProperty("IsGlutenFree")]
        public bool IsGlutenFree { get; set; }

        [JsonProperty("IsAntioxidant")]
        public bool IsAntioxidant { get; set; }

        [JsonProperty("IsNutFree")]
        public bool IsNutFree { get; set; }

        [JsonProperty("IsNonGMO")]
        public bool IsNonGMO { get; set; }

        [JsonProperty("WineBotRecommended")]
        public bool WineBotRecommended { get; set; }

        [JsonProperty("description2")]
        public string Description2 { get; set; }

        [JsonProperty("description3")]
        public string Description3 { get; set; }

        [JsonProperty("ItemTemplate")]
        public ItemTemplate Template { get; set; }

        [JsonProperty("SuperSectionOrdering")]
        public int SuperSectionOrdering { get; set; }

        /// <summary>
        /// True only with two or more tiers: null or one tier gives false. Having no setter, it is
        /// serialized under "hasMultiplePrices" but any incoming value for that key is not stored.
        /// </summary>
        [JsonProperty("hasMultiplePrices")]
        public bool MultiplePrices
        {
            get
            {
                if(ItemPricings == null)
                {
                    return false;
                }
                return ItemPricings.Count > 1;
            }
        }

        /// <summary>
        /// The JSON lists optionsList, paidOptionsList and sidesList land in Requirements, AddOns
        /// and Sides respectively; each may stay null if the key is absent.
        /// </summary>
        [JsonProperty("optionsList")]
        public List<OptionItem> Requirements { get; set; }

        [JsonProperty("paidOptionsList")]
        public List<OptionItem> AddOns { get; set; }

        [JsonProperty("sidesList")]
        public List<OptionItem> Sides { get; set; }

        [JsonProperty("details_requirement")]
        public bool RequiresInstructions { get; set; }

        [JsonProperty("isAvailable")]
        public bool IsAvailable { get; set; }
        [JsonProperty("isFavorite")]
        public bool IsFavorite { get; set; }

        [JsonProperty("menuSectionId")]
        public string SectionId { get; set; }

        [JsonProperty("menuSectionName")]
        public string SectionName { get; set; }

        /// <summary>
        /// The JSON key must match the server's spelling exactly as written here, or the flag
        /// silently stays false.
        /// </summary>
        [JsonProperty("ispPrishable")]
        public bool IsPerishable { get; set; }

        [JsonProperty("isEBT")]
        public bool isEBT { get; set; }

        [JsonProperty("menuSuperSectionId")]
        public string SuperSectionId { get; set; }

        [JsonProperty("menuSuperSectionName")]
        public string SuperSectionName { get; set; }

        [JsonProperty("upc")]
        public string Upc { get; set; }
        
        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }
        
        [JsonProperty("objectId")]
        public string Id { get; set; }
        
        [JsonProperty("ratingAverage")]
        public string RatingAverage { get; set; }
        
        [JsonProperty("ratingCount")]
        public int RatingCount { get; set; }
        
        [JsonProperty("sectionOrder")]
        public int SectionOrder { get; set; }
        
        [JsonProperty("menuId")]
        public string MenuId { get; set; }
            
        [JsonProperty("requiresTempControl")]
        public bool IsTemperatureSensitive { get; set; }
            
        [JsonProperty("requiresPkgControl")]
        public bool IsPackagingSensitive { get; set; }
            
        [JsonProperty("Ndbno")]
        public string Ndbno { get; set; }
        
        [JsonProperty("IsAlcoholicBeverage")]
        public bool IsAlcoholicBeverage { get; set; }

        [JsonProperty("RequiresId")]
        public bool RequiresId { get; set; }

        /// <summary>
        /// Serialized as "checkId" and recomputed on each read: true when either
        /// IsAlcoholicBeverage or RequiresId is set.
        /// </summary>
        [JsonProperty("checkId")]
        public bool CheckId
        {
            get
            {
                return IsAlcoholicBeverage || RequiresId;
            }
        }

        [JsonProperty("randomWeight")]
        public bool HasRandomWeight { get; set; }

        [JsonProperty("randomWeightType")]
        public RandomWeightType WeightType { get; set; }

        [JsonProperty("NutritionalFactsUrl")]
        public string NutritionalFactsUrl { get; set; }

        [JsonProperty("Aisle")]
        public string Aisle { get; set; }

        [JsonProperty("allOptionsList")]
        public List<MenuItemOption> MenuOptionsList { get; set; }

        [JsonProperty("applicableTax")]
        public ApplicableTax TaxRule { get; set; }

        /// <summary>
        /// Enum ToString gives the member name, or the bare number if the server sends a value the
        /// enum does not define.
        /// </summary>
        [JsonIgnore]
        public string TaxRuleDesc
        {
            get
            {
                return TaxRule.ToString();
            }
        }

        [JsonProperty("margin")]
        public int Margin { get; set; }

        [JsonProperty("baseUnitPriceMethod")]
        public ApplicablePricing BaseUnitPriceMethod { get; set; }

        [JsonProperty("baseUnitPrice")]
        public decimal BaseUnitPrice { get; set; }

        [JsonProperty("baseUnitMultiple")]
        public int BaseUnitMultiple { get; set; }

        [JsonProperty("regularPrice")]
        public decimal RegularPrice { get; set; }

        /// <summary>
        /// Prefers the first tier's RegularPrice over the server's BaseUnitPrice. For example,
        /// tiers whose first RegularPrice is 3.49 give 3.49 even when BaseUnitPrice is 4.00.
        /// </summary>
        [JsonIgnore]
        public decimal CalculatedBaseUnitPrice
        {
            get
            {
                try
                {
                    return ItemPricings[0].RegularPrice;
                }
                catch(Exception)
                {
                    // A null list (NullReferenceException) and an empty list
                    // (ArgumentOutOfRangeException) both land here and yield the server's BaseUnitPrice.
                    return BaseUnitPrice;
                }
            }
        }

        [JsonProperty("baseUnitGroupPrice")]
        public decimal BaseUnitGroupPrice { get; set; }

        [JsonProperty("promoUnitPrice")]
        public decimal PromoUnitPrice { get; set; }

        [JsonProperty("promoUnitMultiple")]
        public int PromoUnitMultiple { get; set; }

        /// <summary>
        /// Divides the group promo price by the promo multiple, for example a group price of 5.00
        /// over a multiple of 2 gives 2.50 per unit.
        /// </summary>
        [JsonIgnore]
        public decimal CalculatedPromoUnitPrice
        {
            get
            {
                try
                {
                    // A zero multiple is treated as 1 and written back into PromoUnitMultiple, so
                    // merely reading this getter changes the object, and a later serialization
                    // sends 1 instead of 0.
                    if (PromoUnitMultiple == 0)
                    {
                        PromoUnitMultiple = 1;
                    }
                    return PromoUnitGroupPrice / PromoUnitMultiple;
                }
                catch (Exception)
                {
                    return decimal.One;
                }
            }
        }

        [JsonProperty("promoUnitPriceMethod")]
        public ApplicablePricing PromoUnitPriceMethod { get; set; }

        [JsonProperty("promoUnitGroupPrice")]
        public decimal PromoUnitGroupPrice { get; set; }
        
        [JsonProperty("promoStartDate")]
        public DateTime PromoStartDate { get; set; }
        
        [JsonProperty("promoEndDate")]
        public DateTime PromoEndDate { get; set; }

        /// <summary>
        /// Builds a per-weight label from the first tier's FormattedPrice and the WeightType member
        /// name: a price of 2.5 yields "($2.50/" plus the enum name plus ")". Null or empty tiers
        /// give an empty string.
        /// </summary>
        [JsonIgnore]
        public string RandomWeightDescriptor
        {
            get
            {
                if(this.ItemPricings == null)
                {
                    return "";
                }
                if (this.ItemPricings.Count == 0)
                {
                    return "";
                }
                return "(" + this.ItemPricings[0].FormattedPrice + "/" + this.WeightType.ToString() + ")";
            }
        }

        /// <summary>
        /// Checks ItemPricings only as a guard, then uses BaseUnitPrice through decimal.ToString,
        /// so 2.5 prints as "2.5" with no currency sign or fixed decimals, in the current culture.
        /// </summary>
        [JsonIgnore]
        public string PromoRandomWeightDescriptor
        {
            get
            {
                if (this.ItemPricings == null)
                {
                    return "";
                }
                if (this.ItemPricings.Count == 0)
                {
                    return "";
                }
                return "(" + this.BaseUnitPrice.ToString() + "/" + this.WeightType.ToString() + ")";
            }
        }

        /// <summary>
        /// Client-side display state only; never read from or written to JSON and starts false.
        /// </summary>
        [JsonIgnore]
        public bool IsVisible { get; set; }

        /// <summary>
        /// True only strictly inside the promo window measured against UtcNow; dates left at their
        /// default (DateTime.MinValue) make it false, and the comparison ignores each date's Kind.
        /// </summary>
        [JsonIgnore]
        public bool ShowBasePrice
        {
            get
            {
                if(PromoEndDate > DateTime.UtcNow && PromoStartDate < DateTime.UtcNow)
                {
                    return true;
                }
                return false;
            }
        }

        [JsonProperty("itemOptionGroups")]
        public List<OptionGroup> ItemOptionGroups { get; set; }

        /// <summary>
        /// The field: target puts JsonIgnore on the event's backing delegate field, keeping
        /// subscribers out of serializers that walk fields.
        /// </summary>
        [field: JsonIgnore]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name; the null-conditional call makes
        /// raising with no subscribers a no-op.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Subclasses

        /// <summary>
        /// One price tier of an item, carrying its own price, taxed price, pricing method and
        /// regular and alternate prices.
        /// </summary>
        public class ItemPricing
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("price")]
            public decimal Price { get; set; }

            [JsonProperty("priceWithTax")]
            public decimal PriceWithTax { get; set; }

            [JsonProperty("description")]
            public string Description { get; set; }

            [JsonProperty("internalDescription")]
            public string InternalDescription { get; set; }

            [JsonProperty("priceMethod")]
            public ApplicablePricing PriceMethod { get; set; }

            [JsonProperty("priceMethodText")]
            public string PriceMethodText { get; set; }

            [JsonIgnore]
            public string FormattedPrice
            {
                get
                {
                    // Uses a literal "$" with two fixed decimals, so 2.5 becomes "$2.50"; only the
                    // decimal separator follows the current culture.
                    return string.Format("${0:0.00}", Convert.ToDecimal(Price));
                }
            }

            [JsonIgnore]
            public string FormattedPriceWithTax
            {
                get
                {
                    return string.Format("${0:0.00}", Convert.ToDecimal(PriceWithTax));
                }
            }

            [JsonProperty("regularPrice")]
            public decimal RegularPrice { get; set; }

            [JsonProperty("altPrice")]
            public decimal AltPrice { get; set; }
        }

        /// <summary>
        /// A named group of options whose Min and Max come straight from JSON; nothing in this
        /// class checks a selection count against them.
        /// </summary>
        public class OptionGroup
        {
            [JsonProperty("objectId")]
            public string Id { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("min")]
            public int Min { get; set; }

            [JsonProperty("max")]
            public int Max { get; set; }

            [JsonProperty("typeId")]
            public int TypeId { get; set; }

            [JsonProperty("itemOptions")]
            public List<Option> Options { get; set; }

        }
        public class Option
        {
            
            [JsonProperty("objectId")]
            public string Id { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("imageUrl")]
            public string ImageUrl { get; set; }

            [JsonProperty("description")]
            public string Description { get; set; }

            [JsonProperty("isAvailable")]
            public bool IsAvailable { get; set; }

            [JsonProperty("price")]
            public decimal Price { get; set; }

            /// <summary>
            /// Uses the "C" currency format, so the symbol and layout follow the current culture,
            /// unlike ItemPricing's fixed "$" prefix.
            /// </summary>
            [JsonIgnore]
            public string FormattedPrice { get { return string.Format("{0:C}", Price); } }

            [JsonProperty("menuItemId")]
            public string MenuItemId { get; set; }

            /// <summary>
            /// Always "1" and getter-only, so every serialized option carries type "1" and incoming
            /// values are discarded.
            /// </summary>
            [JsonProperty("type")]
            public string Type
            {
                get
                {
                    return "1";
                }
            }

            [JsonProperty("isChecked")]
            public bool IsChecked { get; set; }

            /// <summary>
            /// Quantity starts at 1 for each new Option and is JsonIgnore, so it is never taken
            /// from or sent in JSON.
            /// </summary>
            private int _amount = 1;

            [JsonIgnore]
            public int Amount
            {
                get
                {
                    return _amount;

                }
                set
                {
                    _amount = value;
                }
            }

        }

        /// <summary>
        /// Has no JsonProperty attributes, so Newtonsoft maps it by property names; Price is kept
        /// as text.
        /// </summary>
        public class PriceItem
        {
            public string Description { get; set; }

            public string Price { get; set; }

            public string Id { get; set; }

            /// <summary>
            /// Convert.ToDecimal parses Price with the current culture: a null Price gives 0, and
            /// non-numeric text throws FormatException on every read.
            /// </summary>
            public string FormattedPrice { get { return string.Format("{0:C}", Convert.ToDecimal(Price)); } }
        }

        // Option Item
        public class OptionItem
        {
            /// <summary>
            /// Selection bounds for this option list, taken as sent; no code in this file enforces
            /// them.
            /// </summary>
            [JsonProperty("MaxRequired")]
            public int MaxRequired { get; set; }

            [JsonProperty("MinRequired")]
            public int MinRequired { get; set; }

            [JsonProperty("Name")]
            public string Name { get; set; }

            [JsonProperty("createdAt")]
            public DateTime CreatedAt { get; set; }

            [JsonProperty("objectId")]
            public string Id { get; set; }

            /// <summary>
            /// The selectable entries of the list, reusing the same Option type as OptionGroup.
            /// </summary>
            [JsonProperty("optionItems")]
            public List<Option> Items { get; set; }
        }

        // MenuItemOption
        public class MenuItemOption
        {
            /// <summary>
            /// Unlike the string ids elsewhere in this file, these ids are ints, so JSON values
            /// that are not whole numbers fail deserialization.
            /// </summary>
            [JsonProperty("MenuItemId")]
            public int MenuItemId { get; set; }

            [JsonProperty("TypeId")]
            public int TypeId { get; set; }

            [JsonProperty("MinRequired")]
            public int MinRequired { get; set; }

            [JsonProperty("MaxRequired")]
            public int MaxRequired { get; set; }

            [JsonProperty("Header")]
            public string Header { get; set; }

            [JsonProperty("Name")]
            public string Name { get; set; }

            /// <summary>
            /// Id is filled from the "OptionItemId" key, while MenuOptionId holds the separate
            /// "MenuOptionId" value.
            /// </summary>
            [JsonProperty("OptionItemId")]
            public int Id { get; set; }

            [JsonProperty("MenuOptionId")]
            public int MenuOptionId { get; set; }

            [JsonProperty("Ordering")]
            public int Ordering { get; set; }

            [JsonProperty("IsAvailable")]
            public bool IsAvailable { get; set; }

            [JsonProperty("Price")]
            public decimal Price { get; set; }

            /// <summary>
            /// Groups options by number; it is a plain int with no reference to OptionGroup's
            /// string Id.
            /// </summary>
            [JsonProperty("GroupId")]
            public int GroupId { get; set; }

            private bool _isChecked;

            /// <summary>
            /// Mapped to "IsChecked", so a checked state set on the client is sent back when the
            /// object is serialized.
            /// </summary>
            [JsonProperty("IsChecked")]
            public bool IsChecked
            {
                get
                {
                    return _isChecked;
                }
                set
                {
                    _isChecked = value;
                }
            }

            /// <summary>
            /// Numeric values are fixed explicitly (Side 1, Requirement 2, AddOn 3), so their
            /// declaration order does not matter; changing a number changes how a stored TypeId is
            /// interpreted.
            /// </summary>
            public enum MenuOptionType
            {
                Side = 1,
                AddOn = 3,
                Requirement = 2

            }
        }

#endregion
    }
}
