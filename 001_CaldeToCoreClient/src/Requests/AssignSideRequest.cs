namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class AssignSideRequest : FenvolixBaseRequest {
        
        /// <summary>
        /// The menu item id goes out as the "id" value and the side id as "sideId".
        /// </summary>
        public AssignSideRequest(string menuItemId, string sideId) : 
                base("businesses/{id}/assignside/{sideId}") {
            this.Put().Query("id", menuItemId).Query("sideId", sideId);
        }
    }
}
