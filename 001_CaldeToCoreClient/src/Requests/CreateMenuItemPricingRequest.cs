/*
 * Posts a new price entry for a menu item, with the item id filling {id}, sends only the entry's
 * description and price as parameters, and gets a page of price items back.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    using PriceItem = CaldeTo.Core.Client.Models.MenuItem.PriceItem;
    
    public class CreateMenuItemPricingRequest : FenvolixBaseRequest<FenvolixPageData<PriceItem>> {
        
        public CreateMenuItemPricingRequest(string id, PriceItem tmpPrice) : 
                base("businesses/{id}/price") {
            this.Post().Segment("id", id).Parameter("Description", tmpPrice.Description).Parameter("Price", tmpPrice.Price);
        }
    }
}
