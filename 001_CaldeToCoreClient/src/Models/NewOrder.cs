/*
 * Order request built on the client and serialized with Newtonsoft.Json. It carries the payment
 * choice, business and customer identifiers, delivery details, money totals, items and an optional
 * donation. Members marked JsonIgnore stay on the client and are left out of the request. All
 * other members are written, including the computed BypassMinimum. The totals are stored as given,
 * and nothing in this type adds them up or checks them.
 */
using System;
using System.Collections.Generic;
using CaldeTo.Core.Client.Enums;
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Models
{
    public class NewOrder
    {
        public string ReferenceOrderId { get; set; }
        public bool ForceBypassMinimum { get; set; }
        public bool ProfileBypassMinimum { get; set; }

        /// <summary>
        /// True when either flag is set. Because it has no setter it is still written to JSON, but
        /// it cannot be set from JSON, so callers set one of the two underlying flags instead.
        /// </summary>
        public bool BypassMinimum => ForceBypassMinimum || ProfileBypassMinimum;

        public string AppVersion { get; set; }
        public PaymentType PaymentType { get; set; }
        public string PaymentOptionId { get; set; }
        public PaymentProvider PaymentProvider { get; set; }
        public PaymentSelector PaymentSelector { get; set; }
        public string BusinessId { get; set; }
        public string CustomerId { get; set; }
        public string LocationInfo { get; set; }
        public string OrderLat { get; set; }
        public string OrderLon { get; set; }
        public string CardId { get; set; }
        public string CouponId { get; set; }
        public string OGuid { get; set; }
        public string EBTCardNumber { get; set; }
        public string SSN { get; set; }
        public string AthMovilToken { get; set; }
        public string PaypalMerchantName { get; set; }
        public string PaypalClientId { get; set; }
        public string PromoCode { get; set; }
        public Coupon AppliedCoupon { get; set; }
        public string DeliveryLocationId { get; set; }
        public DateTime DesiredDateTime { get; set; }
        public decimal DeliveryTotal { get; set; }
        public decimal OriginalDeliveryTotal { get; set; }
        public decimal SubTotal { get; set; }
        public decimal MunicipalTax { get; set; }
        public decimal StateTax { get; set; }
        public decimal DeliveryMunicipalTax { get; set; }
        public decimal DeliveryStateTax { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal ProcessingFee { get; set; }
        public decimal OrderTotal { get; set; }
        public string PostalCode { get; set; }
        public string LocationId { get; set; }
        public string LocationName { get; set; }
        public string PickUpName { get; set; }
        public string FriendId { get; set; }
        /// <summary>
        /// Only FriendId goes into the JSON; the full Friend object stays on the client.
        /// </summary>
        [JsonIgnore]
        public Friend Friend { get; set; }
        public string SpecialInstruction { get; set; }
        public OrderType Type { get; set; }
        public List<OrderItemModel> Items { get; set; }
        public string TimePref { get; set; }
        public decimal DonationAmount { get; set; }
        public string CharityId { get; set; }
        public string CharityName { get; set; }
        public decimal RewardsAmount { get; set; }
        /// <summary>
        /// From here on, the status, date, card display values and discount are display state on
        /// the client and are not serialized.
        /// </summary>
        [JsonIgnore]
        public OrderStatus Status { get; set; }
        [JsonIgnore]
        public DateTime Date { get; set; }
        [JsonIgnore]
        public string CardNumber { get; set; }
        [JsonIgnore]
        public string CardLogo { get; set; }
        [JsonIgnore]
        public string Nickname { get; set; }
        [JsonIgnore]
        public string BusinessPhone { get; set; }
        [JsonIgnore]
        public decimal DiscountAmount { get; set; }
        [JsonIgnore]
        public CouponType DiscountType { get; set; }
    }
}
