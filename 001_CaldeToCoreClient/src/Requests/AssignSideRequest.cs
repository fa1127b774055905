namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class AssignSideRequest : FenvolixBaseRequest {
        
        /// <summary>
        /// The menu item id fills {id} and the side id {sideId}; both also go out as query values.
        /// </summary>
        public AssignSideRequest(string menuItemId, string sideId) : 
                base("businesses/{id}/assignside/{sideId}") {
            this.Put().Segment("id", menuItemId).Segment("sideId", sideId).Query("id", menuItemId).Query("sideId", sideId);
        }
    }
}
