/*
 * Builds a GET that clones an order, with the order id filling the {id} slot of the users path and
 * an Order returned.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CloneOrderRequest : FenvolixBaseRequest<Order> {
        
        public CloneOrderRequest(string orderId) : 
                base("/users/{id}/clone") {
            this.Get().Segment("id", orderId);
        }
    }
}
