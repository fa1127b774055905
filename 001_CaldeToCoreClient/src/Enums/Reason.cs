/*
 * Reason codes covering closure, the Add0 to Add30 steps, missing articles and payment outcomes.
 * None sits at value 7, not 0, so default(Reason) is BusinessClosed.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum Reason
    {
        BusinessClosed,
        Add0,
        Add10,
        Add20,
        Add30,
        MissingArticle,
        RandomReason,
        None,
        DeclinedPayment,
        PaymentMethodChanged,
        DriverAssignment,
        InvalidPaymentMethod,
        PaymentMethodNotDefinitive,
        CustomerAbandonedTransaction,
        EBTApproved,
        NonEBTPaid
    }
}
