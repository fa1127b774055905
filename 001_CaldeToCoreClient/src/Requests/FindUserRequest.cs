/*
 * Looks up a user by friend code with a GET, placing the code in the {friendcode} path slot and
 * returning a user record.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class FindUserRequest : FenvolixBaseRequest<MeUser> {
        
        public FindUserRequest(string friendcode) : 
                base("users/find/{friendcode}") {
            this.Get().Segment("friendcode", friendcode);
        }
    }
}
