/*
 * Posts a new order object as the body to the deli/deli path and expects the created Order in
 * reply.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreateDeliOrderRequest : FenvolixBaseRequest<Order> {
        
        public CreateDeliOrderRequest(NewOrder newOrder) : 
                base("deli/deli") {
            this.Post().Content(newOrder);
        }
    }
}
