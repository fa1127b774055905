/*
 * Sends the same body as the receipt upload, one url member, but to deliveries/{id}/signature with
 * the order id as {id}.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class UploadSignatureImageRequest : FenvolixBaseRequest
    {
        public UploadSignatureImageRequest(string orderId, string url) : base("deliveries/{id}/signature")
        {
            this.Put().Segment("id", orderId).Content(new { url });
        }
    }
}
