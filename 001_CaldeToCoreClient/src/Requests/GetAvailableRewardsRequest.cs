/*
 * Posts the order total in a body object under the name price and gets back a page of decimal
 * reward amounts for the current user.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetAvailableRewardsRequest : FenvolixBaseRequest<FenvolixPageData<decimal>> {
        
        public GetAvailableRewardsRequest(decimal total) : 
                base("users/me/availablerewards") {
            this.Post().Content(new { price = total });
        }
    }
}
