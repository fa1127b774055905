/*
 * Posts a generic interaction object as the body to the push interactions path; the base class
 * here takes no result type.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreatePushInteractionRequest : FenvolixBaseRequest {
        
        public CreatePushInteractionRequest(GenericInteraction interaction) : 
                base("users/interactions/push") {
            this.Post().Content(interaction);
        }
    }
}
