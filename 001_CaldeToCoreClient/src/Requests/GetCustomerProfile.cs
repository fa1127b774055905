/*
 * Fetches a user profile by email, which is interpolated into the path and also sent as the email
 * query value.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GetCustomerProfile : FenvolixBaseRequest<User> {
        
        public GetCustomerProfile(string email) : 
                base($"users/{email}/profile") {
            this.Query("email", email);
        }
    }
}
