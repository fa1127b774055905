using CaldeTo.Core.Client.Enums;

namespace CaldeTo.Core.Client.Models
{
    public class ApprovalObject
    {
        /// <summary>
        /// The Id of the order that is at issue
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// A string data type containing the confirmation code, randomly generated, to confirm pick up or delivery at a later stage.
        /// </summary>
        public string ConfirmationCode { get; set; }

        /// <summary>
        /// Contains an int value corresponding to the OrderStatus Type
        /// </summary>
        public OrderStatus Status { get; set; }

        /// <summary>
        /// A string data type containing Id of person to send, but the logged in user is most likely to be the person.
        /// </summary>
        public string ApproverId { get; set; }

        /// <summary>
        /// An ENUM containing all possible reasons for not a full refund, but a partial refund or no refund at all.
        /// </summary>
        public Reason Reason { get; set; }

        /// <summary>
        /// Defaulted to none, but a custom message can be sent if the reason field is set to specify something in the app.
        /// </summary>
        public string ReasonComment { get; set; }

        /// <summary>
        /// A comma separated list of menu item names for shorting the business for complaint purposes
        /// </summary>
        public string MissingArticles { get; set; }

        /// <summary>
        /// A given ID to belong to PAYPAL or ATH to uniquely identify their cut for when a runner performs a delivery.
        /// </summary>
        public string TransactionId { get; set; }

        /// <summary>
        /// On the Client Side, this is the name of the customer to pickup the order
        /// On the Business Side, it could contain a recharge amount for the customer that was cancelled.
        /// </summary>
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// This is the payment block; which of these fields apply depends on PaymentType and
        /// PaymentProvider.
        /// </summary>
        public string PayPalInvoiceNumber { get; set; }
        public string FriendlyName { get; set; }

        public PaymentType PaymentType { get; set; }

        public string ATHPaymentUri { get; set; }

        public string CardId { get; set; }

        public string PaymentOptionId { get; set; }

        public PaymentProvider PaymentProvider { get; set; }

        public PaymentSelector PaymentSelector { get; set; }

        public string DriverId { get; set; }
        /// <summary>
        /// The EBT card number and SSN travel in plain text in this body whenever they are set.
        /// </summary>
        public string EBTCardNumber { get; set; }
        public string SSN { get; set; }
    }
}
