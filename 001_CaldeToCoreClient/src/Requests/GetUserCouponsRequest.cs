/*
 * Asks for the current user's coupons as a page of Coupon; the constructor sets only the path.
 */
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserCouponsRequest : FenvolixBaseRequest<FenvolixPageData<Coupon>>
    {
        public GetUserCouponsRequest() : base("users/me/coupons") { }

    }
}
