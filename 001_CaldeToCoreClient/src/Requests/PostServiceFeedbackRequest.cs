/*
 * POSTs a ServiceFeedback body to orders/feedback; SendOrderFeedbackRequest posts to the same path
 * with a binding model.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class PostServiceFeedbackRequest : FenvolixBaseRequest
    {
        public PostServiceFeedbackRequest(ServiceFeedback obj) : base("orders/feedback")
        {
            this.Post().Content(obj);
        }
    }
}
