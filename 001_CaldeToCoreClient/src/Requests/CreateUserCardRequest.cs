/*
 * Posts a new card for the current user, sending the name, number, expiry month and year, zip and
 * cvc as separate string parameters, and expects the saved card back.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreateUserCardRequest : FenvolixBaseRequest<UserCard> {
        
        public CreateUserCardRequest(string name, string number, string expMonth, string expYear, string addressZip, string cvc) : 
                base("users/me/cards") {
            this.Post().Parameter("name", name).Parameter("number", number).Parameter("expMonth", expMonth).Parameter("expYear", expYear).Parameter("addressZip", addressZip).Parameter("cvc", cvc);
        }
    }
}
