/*
 * Posts a user id in a body object with a single userId field and expects a true or false answer.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CheckIfAppleUserExistsRequest : FenvolixBaseRequest<bool> {
        
        public CheckIfAppleUserExistsRequest(string userId) : 
                base("users/checkappleuser") {
            this.Post().Content(new { userId = userId });
        }
    }
}
