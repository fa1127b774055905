/*
 * Fetches a page of deli menu items for a store, placing the store id in the {storeId} path slot;
 * the verb is the base default.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetDeliMenuRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem>> {
        
        public GetDeliMenuRequest(string storeId) : 
                base("deli/{storeId}/delimenu") {
            this.Segment("storeId", storeId);
        }
    }
}
