/*
 * Sends a PUT with no id, body or query to clear the cloud cart.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class ClearCloudCartRequest : FenvolixBaseRequest {
        
        public ClearCloudCartRequest() : 
                base("orders/cloudcart/clear") {
            this.Put();
        }
    }
}
