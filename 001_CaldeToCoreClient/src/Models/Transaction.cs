/*
 * A payment record: amount, subtotal and total, the result and payment type, when it happened, the
 * card nickname, the business name and a preformatted details string.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    using CaldeTo.Core.Client.Enums;

    public class Transaction
    {
        public decimal Amount { get; set; }

        public decimal SubTotal { get; set; }

        public decimal Total { get; set; }

        public TransactionResult Result { get; set; }

        public PaymentType Type { get; set; }

        public DateTime Date { get; set; }

        public string CardNickname { get; set; }

        public string BusinessName { get; set; }

        public string FormattedDetails { get; set; }
    }
}
