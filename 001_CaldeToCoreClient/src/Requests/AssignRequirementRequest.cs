/*
 * Builds a PUT that ties a requirement to a menu item, sending both ids in the path and as query
 * values.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class AssignRequirementRequest : FenvolixBaseRequest {
        
        public AssignRequirementRequest(string menuItemId, string requirementId) : 
                base("businesses/" + System.Uri.EscapeDataString(menuItemId) + "/assignreq/" + System.Uri.EscapeDataString(requirementId)) {
            this.Put().Query("id", menuItemId).Query("reqId", requirementId);
        }
    }
}
