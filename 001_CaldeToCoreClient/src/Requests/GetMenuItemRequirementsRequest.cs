using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
using static CaldeTo.Core.Client.Models.MenuItem;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// Fetches option-group requirements for a business, with the id passed as a query value.
    /// </summary>
    public class GetMenuItemRequirementsRequest : FenvolixBaseRequest<FenvolixPageData<OptionGroup>>
    {
        public GetMenuItemRequirementsRequest(string businessId) : base($"businesses/{businessId}/requirements")
        {
            // The id is placed in the path and also sent as a query value.
            this.Get().Query("id", businessId);
        }
    }
}
