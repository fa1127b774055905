/*
 * Pages through all orders; limit and offset are built into the path and also sent as query
 * values, so 20 and 40 give orders/20/all/40.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetAllOrdersRequest : FenvolixBaseRequest<FenvolixPageData<Order>> {
        
        public GetAllOrdersRequest(int limit, int offset) : 
                base($"orders/{limit}/all/{offset}") {
            this.Query("offset", offset).Query("limit", limit);
        }
    }
}
