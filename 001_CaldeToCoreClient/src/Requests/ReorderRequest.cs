/*
 * PUTs a confirmation code into the reorder path and reads back a page of MenuItem.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class ReorderRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        public ReorderRequest(string ConfirmationCode): base ("orders/reorder/{code}")
        {
            // The Segment name "code" must match the {code} placeholder.
            this.Put().Segment("code", ConfirmationCode);
        }
    }
}
