/*
 * Order as returned to the client, holding identifiers, payment, customer, driver and delivery
 * details, stored money amounts, line items and status. Most members are set from outside. The
 * read-only members work out their values on each read: SubTotal mirrors ProductsTotal, and
 * EbtTotal chooses which charges to leave out based on the payment option. The time properties
 * pass stored times through the ToAstTime extension. ProcessorFee and RestaruantAlloc compute
 * amounts from the totals, and because they are JsonIgnore they are computed on the client and
 * never read from or written to JSON.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Helpers;
using CaldeTo.Core.Helpers;
using Newtonsoft.Json;

namespace CaldeTo.Core.Client.Models
{
    public class Order
    {
        public AfterOrderPopup AfterOrderPopup { get; set; }
        TimeZoneInfo currentTimeZone = TimeZoneInfo.Local;
        public int ItemCount { get; set; }
        public string PickerId { get; set; }
        public bool CanSubmitAdditionalOrder { get; set; }
        public bool CanCancelOrder { get; set; }
        public bool CanChangePaymentMethod { get; set; }
        public bool CanSubmitClaim { get; set; }
        public DateTime? DispatchDatedTime { get; set; }
        public DateTime? SplitDateTime { get; set; }
        public string ReferenceOrderId { get; set; }
        public PaymentType PaymentType { get; set; }
        public string LocationId { get; set; }
        public string CardholderName { get; set; }
        public string CustomerId { get; set; }
        public string LocationInfo { get; set; }
        public string IvuControlNumber { get; set; }
        public string EbtReceiptUrl { get; set; }
        public bool EBTPaymentCompleted { get; set; }
        public string OrderLat { get; set; }
        public string OrderLon { get; set; }
        public string PostalCode { get; set; }
        public string BusinessId { get; set; }
        public string BusinessPhone { get; set; }
        public string BusinessName { get; set; }
        public string BusinessLogoImage { get; set; }
        public string NickName { get; set; }
        public string FriendlyName { get; set; }
        public string Brand { get; set; }
        public string CardNumber { get; set; }
        public decimal ReturnTotal { get; set; }
        public string DiscountCode { get; set; }
        public bool RequireIdImage { get; set; }
        public string Id { get; set; }
        public string CardId { get; set; }
        public string CouponId { get; set; }
        public string DriverPic { get; set; }
        public string DriverName { get; set; }
        public string DriverPhone { get; set; }
        public string FriendId { get; set; }
        public Friend Friend { get; set; }
        public string CustomerLocationId { get; set; }
        public string CustomerLocationName { get; set; }
        public DateTime DesiredDateTime { get; set; }
        public decimal DeliveryTotal { get; set; }
        /// <summary>
        /// Always equal to ProductsTotal; it has no setter of its own.
        /// </summary>
        public decimal SubTotal => ProductsTotal;
        public decimal MunicipalTax { get; set; }
        public decimal StateTax { get; set; }
        public decimal DeliveryMunicipalTax { get; set; }
        public decimal DeliveryStateTax { get; set; }
        public decimal ProductsTotal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal ProcessingFee { get; set; }
        public decimal OrderTotal { get; set; }
        public decimal DonationAmount { get; set; }
        public string CharityName { get; set; }
        public string PaymentName { get; set; }

        public string PaymentOptionId { get; set; }

        public string PaymentImageUrl { get; set; }
        public bool RequiresPaymentCompletion { get; set; }

        /// <summary>
        /// If PaymentOptionId is non-empty, is not "Lg", and the option allows service fee payment,
        /// only the donation is subtracted. Otherwise the processing fee and the delivery total are
        /// subtracted as well. Example: OrderTotal 50, DonationAmount 1, ProcessingFee 2 and
        /// DeliveryTotal 5 give 49 in the first case and 42 in the second.
        /// </summary>
        public decimal EbtTotal
        {
            get
            {
                if (!string.IsNullOrEmpty(PaymentOptionId) && PaymentOptionId != "Lg" && PaymentOptionAllowsServiceFeePayment)
                    return OrderTotal - DonationAmount;
                else
                    return OrderTotal - (ProcessingFee + DeliveryTotal + DonationAmount);
            }
        }

        public bool PaymentOptionAllowsServiceFeePayment { get; set; }

        public string PickUpName { get; set; }
        public string SpecialInstruction { get; set; }
        public ObservableCollection<OrderItem> Items { get; set; }
        public DateTime? Date { get; set; }

        /// <summary>
        /// Empty when ActualTime is null. Otherwise the time is converted with ToAstTime before
        /// Formatter.GetDateDiff builds the text.
        /// </summary>
        public string Diff
        {
            get
            {
                if (ActualTime.HasValue)
                    return Formatter.GetDateDiff(ActualTime.GetValueOrDefault().ToAstTime());

                return string.Empty;
            }
        }

        public bool IsFeedbackSubmitted { get; set; }
        public string CustomerName { get; set; }
        public string CustomerPhone { get; set; }
        public string FormattedCustomerPhone => Formatter.GetFormattedPhoneNumber(CustomerPhone);
        public OrderType Type { get; set; }
        public DateTime? _actualTime { get; set; }
        public DateTime? ActualTime { get; set; }

        /// <summary>
        /// A null ActualTime does not pass through as null. GetValueOrDefault hands
        /// DateTime.MinValue to ToAstTime, so a missing time is formatted from that default instead
        /// of being left out, here and in FormattedActualTime.
        /// </summary>
        public DateTime? ActualTimeLocal => ActualTime.GetValueOrDefault().ToAstTime();

        public string ConfirmationCode { get; set; }
        public OrderStatus Status { get; set; }
        public FeedbackStatus FeedbackStatus { get; set; }
        public decimal DiscountAmount { get; set; }
        public CouponType DiscountType { get; set; }
        public DateTime? DesiredTime { get; set; }

        public DateTime? DesiredTimeLocal => DesiredTime.GetValueOrDefault().ToAstTime();

        [JsonIgnore]
        public decimal ProcessorFee => Math.Round(OrderTotal * 0.029m + 0.3m, 2);

        [JsonIgnore]
        public decimal RestaruantAlloc => SubTotal + TaxTotal - ProcessorFee;

        public List<DeliveryRequest> DeliveryRequests { get; set; }

        public string FormattedActualTime
        {
            get
            {
                // The format gives the abbreviated month, a two-digit day, and 12-hour time with
                // the culture's AM/PM designator.
                return ActualTimeLocal.GetValueOrDefault().ToString("MMM dd h:mm tt");
            }
        }
    }
}
