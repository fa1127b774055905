/*
 * Validates a coupon code with a GET, placing the code in the {code} path slot and returning the
 * coupon details.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetCouponInformationRequest : FenvolixBaseRequest<Coupon> {
        
        public GetCouponInformationRequest(string code) : 
                base("orders/coupon/{code}/validate") {
            this.Get().Segment("code", code);
        }
    }
}
