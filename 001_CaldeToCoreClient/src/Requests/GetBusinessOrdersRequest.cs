namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessOrdersRequest : FenvolixBaseRequest<FenvolixPageData<Order>> {
        
        /// <summary>
        /// Pages through a business's orders; the limit and offset fill the path and are also sent as
        /// query values.
        /// </summary>
        public GetBusinessOrdersRequest(string businessId, int limit, int offset) : 
                base("businesses/{id}/orders/{limit}/{offset}") {
            this.Segment("id", businessId).Segment("limit", limit.ToString()).Segment("offset", offset.ToString()).Query("limit", limit).Query("offset", offset);
        }
    }
}
