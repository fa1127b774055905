/*
 * Asks for one of the current user's coupons and reads the payload as a Coupon; the constructor
 * sets no HTTP verb.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserCouponRequest : FenvolixBaseRequest<Coupon>
    {
        public GetUserCouponRequest(string couponId): base("users/me/{id}/coupon")
        {
            // The name passed to Segment must match the {id} placeholder in the path template.
            this.Segment("id",couponId);
        }

    }
}
