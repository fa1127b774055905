/*
 * Posts a generic interaction object as the body to record it; the base class here takes no result
 * type.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreateGenericInteractionRequest : FenvolixBaseRequest {
        
        public CreateGenericInteractionRequest(GenericInteraction interaction) : 
                base("users/interactions/generic") {
            this.Post().Content(interaction);
        }
    }
}
