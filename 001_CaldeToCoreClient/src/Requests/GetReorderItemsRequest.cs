/*
 * Sends a PUT with the confirmation code in the {code} slot and no body, expecting paged MenuItem
 * data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetReorderItemsRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        public GetReorderItemsRequest(string confirmationCode) : base("orders/reorder/{code}")
        {
            this.Put().Segment("code", confirmationCode);
        }
    }
}
