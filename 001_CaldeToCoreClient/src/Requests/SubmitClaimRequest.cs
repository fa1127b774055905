/*
 * Holds two claim requests that POST the same four-field body. The only difference is the path,
 * claim/product or claim/refund, and neither reads a typed payload.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;

namespace CaldeTo.Core.Client.Requests
{
    public class SubmitProductClaimRequest : FenvolixBaseRequest
    {
        public SubmitProductClaimRequest(string orderId, string businessId, string customerId, string details): base("businesses/claim/product")
        {
            // OrderId, BusinessId, CustomerId and Details are the body's field names, the same as
            // in SubmitRefundClaimRequest below.
            this.Post().Content(new {
                OrderId = orderId,
                BusinessId = businessId,
                CustomerId = customerId,
                Details = details
            });
        }
    }

    public class SubmitRefundClaimRequest : FenvolixBaseRequest
    {
        public SubmitRefundClaimRequest(string orderId, string businessId, string customerId, string details): base("businesses/claim/refund")
        {
            // This body is the same as in the product claim, so a change to one body should be
            // matched in the other.
            this.Post().Content(new {
                OrderId = orderId,
                BusinessId = businessId,
                CustomerId = customerId,
                Details = details
            });
        }
    }
}
