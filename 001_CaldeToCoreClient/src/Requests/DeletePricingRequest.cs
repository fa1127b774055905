/*
 * Sends a DELETE for a price entry, with the pricing id both filling {id} in the path and sent as
 * the id query value, and returns a page of price items.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    using PriceItem = CaldeTo.Core.Client.Models.MenuItem.PriceItem;
    
    public class DeletePricingRequest : FenvolixBaseRequest<FenvolixPageData<PriceItem>> {
        
        public DeletePricingRequest(string pricingId) : 
                base("businesses/{id}/price") {
            this.Delete().Segment("id", pricingId).Query("id", pricingId);
        }
    }
}
