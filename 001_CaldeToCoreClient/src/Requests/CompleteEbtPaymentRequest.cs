/*
 * Sends a PUT that completes the EBT payment for an order, putting the order id into the {id} path
 * slot.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CompleteEbtPaymentRequest : FenvolixBaseRequest {
        
        public CompleteEbtPaymentRequest(string orderId) : 
                base("orders/ebt/payment/{id}") {
            this.Put().Segment("id", orderId);
        }
    }
}
