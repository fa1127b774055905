/*
 * Validates a coupon code with a GET on the same path shape as GetCouponInformationRequest, but
 * the placeholder is named {couponCode}.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetCouponRequest : FenvolixBaseRequest<Coupon> {
        
        public GetCouponRequest(string couponCode) : 
                base("orders/coupon/{couponCode}/validate") {
            this.Get().Segment("couponCode", couponCode);
        }
    }
}
