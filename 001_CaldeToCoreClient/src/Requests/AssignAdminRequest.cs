/*
 * Builds a PUT that gives a user an admin role; the role and the type flag go out as text, so true
 * is sent as "True".
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Enums;
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class AssignAdminRequest : FenvolixBaseRequest {
        
        public AssignAdminRequest(string id, string uid, UserRole role, bool type) : 
                base("users/makeadmin") {
            this.Put().Parameter("id", id).Parameter("uid", uid).Parameter("role", role.ToString()).Parameter("type", type.ToString());
        }
    }
}
