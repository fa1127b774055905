namespace CaldeTo.Core.Client.Enums
{
    /// <summary>
    /// The numbers come from position, not from the order of the workflow. Append new statuses at
    /// the end, because the later members are not in step order.
    /// </summary>
    public enum OrderStatus
    {
        /// <summary>
        /// Placed is 0, so an unset status reads as Placed.
        /// </summary>
        Placed,
        DeliveryRequested,
        DeliveryAssigned,
        Accepted,
        Ready,
        DeliveryPickedUp,
        CustomerPickedUp,
        Delivered,
        BusinessCancelled,
        UserCancelled,
        PaymentDeclined,
        Voided,
        Return,
        InCart,
        ReceiptReSent,
        DeliveryReleased,
        PickingStarted,
        PickingFinished,
        PackingStarted,
        PackingFinished,
        WaitingForCustomer,
        WaitingForDeliveryAssignment,
        PendingATHMovilPayment,
        Dispatched,
        PendingATHMovilReturn,
        ATHMovilReturnProcessed,
        PendingEbtPayment,
        PendingPaypalPayment,
        PendingPaypalReturn,
        PaypalReturnProcessed,
        PendingPayment,
        Serving,
        UnderReview,
        IvuControlAssignmentFailed,
        DelayNotified,
        AdditionalOrder,
        WaitingForPayment
    }


}
