/*
 * Transaction outcomes, covering payment, authorization, capture, several refund kinds, voids,
 * errors and payouts, numbered 0 to 12. default(TransactionResult) is Paid.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum TransactionResult
    {
        Paid,
        Refund,
        Void,
        Error,
        Authorized,
        Captured,
        ATHMovilRefund,
        ChargedAfterPaymentExpired,
        FullRefund,
        ChargeAfterDebitReturn,
        Payout,
        CustomRefund,
        ProductRefund
    }

}
