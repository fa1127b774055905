/*
 * Categories of user notification, such as Message 0, Alert, Order, Payment, Coupon and
 * Certificate 11.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum UserNotificationType
    {
        Message,
        Alert,
        Order,
        Payment,
        Discountcode,
	    Reminder,
        Other,
        Product,
        Coupon,
        Money,
        Card,
        Certificate
    }
}
