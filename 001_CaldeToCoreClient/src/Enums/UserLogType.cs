/*
 * User log entry kinds, such as the WeMissYou levels and CouponRedemption.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum UserLogType
    {
        WeMissYouLevel1,
        WeMissYouLevel2,
        WeMissYouWithCode,
        CouponRedemption,	
        ReorderEmail,
        CloudCartIssue
    }
}
