/*
 * Puts an image URL, wrapped in an object with one url member, to the order's EBT receipt route.
 */
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class UploadReceiptImageRequest : FenvolixBaseRequest
    {
        public UploadReceiptImageRequest(string orderId, string url)
            : base("orders/ebt/receipt/{id}")
        {
            this.Put().Segment("id", orderId).Content(new { url });
        }
    }
}
