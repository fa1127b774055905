/*
 * POSTs the removal of a menu item from the cloud cart, with the item id and the all flag in the
 * path.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;

namespace CaldeTo.Core.Client.Requests
{
    public class RemoveCloudCartItemRequest : FenvolixBaseRequest
    {
        public RemoveCloudCartItemRequest(string menuItemId, bool all) : base("orders/cloudcart/{id}/remove/{all}")
        {
            // bool.ToString gives "True" or "False", capitalised, in the all segment.
            this.Post().Segment("id",menuItemId).Segment("all",all.ToString());
        }
    }
}
