using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Lists perishable menu items from the analytics endpoint.
    /// </summary>
    public class GetPerishablesRequest : FenvolixBaseRequest<FenvolixPageData<PerishableMenuItem>>
    {
        public GetPerishablesRequest() : base("analytics/getperishables")
        {
            this.Get();
        }
    }
}
