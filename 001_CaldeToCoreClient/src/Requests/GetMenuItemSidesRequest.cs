using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using static CaldeTo.Core.Client.Models.MenuItem;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Fetches side option groups for a business, with the id passed as a query value.
    /// </summary>
    public class GetMenuItemSidesRequest : FenvolixBaseRequest<FenvolixPageData<OptionGroup>>
    {
        public GetMenuItemSidesRequest(string businessId) : base("businesses/{id}/sides")
        {
            // Like the requirements request, the id goes to the query and not the path.
            this.Get().Query("id", businessId);
        }
    }
}
