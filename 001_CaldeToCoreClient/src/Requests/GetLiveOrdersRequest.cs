/*
 * Asks for the user's live orders as paged LiveOrder data. No verb is set, so the base default
 * applies.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetLiveOrdersRequest : FenvolixBaseRequest<FenvolixPageData<LiveOrder>>
    {
        public GetLiveOrdersRequest() : base("users/live")
        {
        }
    }
}
