namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetBusinessManagersRequest : FenvolixBaseRequest<FenvolixPageData<MeUser>> {
        
        /// <summary>
        /// Lists the managers of a business; the business id fills the path and is also sent as the "id" value.
        /// </summary>
        public GetBusinessManagersRequest(string businessId) : 
                base("businesses/{id}/managers") {
            this.Get().Segment("id", businessId).Query("id", businessId);
        }
    }
}
