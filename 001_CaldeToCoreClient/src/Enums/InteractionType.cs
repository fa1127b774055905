namespace CaldeTo.Core.Client.Enums
{
    /// <summary>
    /// The numbers come from position. Add new interactions only at the end, or every logged value
    /// after the insert point will shift to a different meaning.
    /// </summary>
    public enum InteractionType
    {
        /// <summary>
        /// Click is 0, so it is the default for an unset field.
        /// </summary>
        Click,
        AddToCart,
        Purchase,
        SubmitOrder,
        OpenApp,
        RemoveFromCart,
        ItemMarkedOutByManager,
        ItemMarkedAvailable,
        ItemMarkedVisible,
        ItemMarkedNotVisible,
        Reorder,
        CouponRedemption,
        ItemMarkedNotAvailable,
        ItemMarkedNotAvailableByManager,
        ItemMarkedAvailableByManager,
        ItemMarkedNotAvailableByPOS,
        ItemMarkedAvailableByPOS,
        ItemMarkedNotAvailableByManagerWithSubstitute,
        ClickOnDeliveryButton,
        ClickOnPickupButton,
        ItemDetectedAsOutBeforeOrdering,
        WineBotRedirect,
        EBTFlagChangedByManager,
        EBTFlagChangedByPOS,
        PushOpened,
        PushDismissed,
        PushPresented,
        SponsorItemClick,
        DynamicCardClicked,
        DynamicDepartmentClicked,
        DepartmentClicked,
        SectionClicked,
        EnteredProfile,
        AppliedCoupon,
        ChangeOrderToPickup,
        ChangeOrderToDelivery,
        DeliveryCoverageClicked,
        EnteredStore,
        UpdatedProfile,
        SentFriendRequest,
        AcceptedFriendRequest,
        DeniedFriendRequest,
        CanceledFriendRequest,
        ServiceHourSelected,
        PaymentSelected,
        DeliveryLocationSelected,
        Searched,
        ShowedFriendCode,
        RemovedFriend,
        EnteredOrder,
        OpenedCart,
        OpenedPickupScanner,
        OpenedProductScanner,
        ClickedOnPickupCard,
        ClickedOnDeliveryCard,
        ClickOnDeliButton,
        AppliedRewards,
        AddedPayment,
        RemovedPayment,
        AddedDeliveryLocation,
        RemovedDeliveryLocation,
        EditedDeliveryLocation,
        ClickedOnQuickAddButton,
        ManualCouponRedemption,
        MenuItemUpdate,
        ItemRandomWeightChanged,
        ClickedOnAvailableStores,
        ClickedOnFavoriteStore,
        ClickedCompletePendingOrder,
        SubmittedSelfCheckoutOrder,
        ViewedServiceHours,
        /// <summary>
        /// Keep this member last. New members go after it so existing values stay put.
        /// </summary>
        ClickedOnDeliCard
    }
}
