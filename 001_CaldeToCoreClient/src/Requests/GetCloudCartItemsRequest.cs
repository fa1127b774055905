/*
 * Sends a GET with no arguments to orders/cloudcart and expects a page of the cloud cart's items
 * back.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Requests;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetCloudCartItemsRequest : FenvolixBaseRequest<FenvolixPageData<CloudCartItem>> {
        
        public GetCloudCartItemsRequest() : 
                base("orders/cloudcart") {
            this.Get();
        }
    }
}
