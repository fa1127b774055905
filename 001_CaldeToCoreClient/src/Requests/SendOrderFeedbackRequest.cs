/*
 * POSTs a ServiceFeedbackBindingModel body to orders/feedback, the same path
 * PostServiceFeedbackRequest uses with a ServiceFeedback.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class SendOrderFeedbackRequest : FenvolixBaseRequest
    {
        public SendOrderFeedbackRequest(ServiceFeedbackBindingModel newObject) : base("orders/feedback")
        {
            this.Post().Content(newObject);
        }
    }
}
