/*
 * Posts an approval object as the body to complete a self-checkout payment, and gets back the
 * resulting Order.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CompleteOrderPaymentRequest : FenvolixBaseRequest<Order> {
        
        public CompleteOrderPaymentRequest(ApprovalObject tmpApproval) : 
                base("selfcheckout/sc/complete") {
            this.Post().Content(tmpApproval);
        }
    }
}
