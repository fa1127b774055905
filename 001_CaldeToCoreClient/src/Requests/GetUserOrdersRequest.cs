/*
 * Gets a page of orders by POSTing the paging and search values in a body, and reads the payload
 * as a page of Order.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetUserOrdersRequest : FenvolixBaseRequest<FenvolixPageData<Order>>
    {
        public GetUserOrdersRequest(string userId, int page, int size, string query) : base("users/v2/orders")
        {
            // Page, Size and Query are the field names of the body object.
            this.Post().Content(new{
                    Page = page,
                    Size = size,
                    Query = query
                });
        }
    }
}
