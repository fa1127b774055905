/*
 * Posts a support ticket object as the body to create it; the base class here takes no result
 * type.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreateSupportTicketRequest : FenvolixBaseRequest {
        
        public CreateSupportTicketRequest(SupportTicket ticket) : 
                base("users/ticket/create") {
            this.Post().Content(ticket);
        }
    }
}
