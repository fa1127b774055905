/*
 * Posts a new order object as the body to the orders path and expects the created Order in reply.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreateOrderRequest : FenvolixBaseRequest<Order> {
        
        public CreateOrderRequest(NewOrder newOrder) : 
                base("orders") {
            this.Post().Content(newOrder);
        }
    }
}
