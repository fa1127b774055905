/*
 * Access roles a user can hold, numbered from 0 to 30 with two gaps.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum UserRole
    {
        User,
        Admin,
        Delivery,
        Dispatch,
        StoreAdmin,
        StoreManager,
        SuperAdmin,
        Picker,
        Packer,
        /// <summary>
        /// The explicit 10 skips 9, so TopAnalytics through DeliNotifications take 11 to 14.
        /// </summary>
        UserAdmin = 10,
        TopAnalytics,
        EBT,
        DeliveryProvider,
        DeliNotifications,
        /// <summary>
        /// The explicit 16 skips 15, so Marketing is 17 and Claim ends at 30.
        /// </summary>
        Deli = 16,
        Marketing,
        SelfCheckoutManager,
        CustomerSupport,
        FreshFoodManager,
        PhonePicker,
        Kitchen,
        ShowOffers,
        ReceiptPhotoOrders,
        PickerAdministrator,
        SNAPAdministrator,
        DeliveryAdministrator,
        SPAAdministrator,
        ChangeLog,
        Claim
    }
}
