using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using static CaldeTo.Core.Client.Models.MenuItem;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Fetches side option groups for a business, with the id in the path and also passed as a query value.
    /// </summary>
    public class GetMenuItemSidesRequest : FenvolixBaseRequest<FenvolixPageData<OptionGroup>>
    {
        public GetMenuItemSidesRequest(string businessId) : base("businesses/{id}/sides")
        {
            // Like the requirements request, the id goes to both the path and the query.
            this.Get().Segment("id", businessId).Query("id", businessId);
        }
    }
}
