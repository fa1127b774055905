/*
 * Fetches a single order through the businesses path, with the order id in the {id} slot and the
 * verb left at the base default.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessOrderRequest : FenvolixBaseRequest<Order> {
        
        public GetBusinessOrderRequest(string orderId) : 
                base("businesses/{id}/single") {
            this.Segment("id", orderId);
        }
    }
}
