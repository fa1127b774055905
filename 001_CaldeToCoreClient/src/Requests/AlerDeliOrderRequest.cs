/*
 * Builds a POST request that raises an alert for a deli order, placing the given order id into the
 * {orderId} slot of the path.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class AlerDeliOrderRequest : FenvolixBaseRequest {
        
        public AlerDeliOrderRequest(string orderId) : 
                base("orders/deli/alert/{orderId}") {
            this.Post().Segment("orderId", orderId);
        }
    }
}
