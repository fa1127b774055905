/*
 * Fetches a business's menu sections as paged MenuSection data, with the id in the {id} slot. No
 * verb is set here.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetMenuSectionRequest : FenvolixBaseRequest<FenvolixPageData<MenuSection>>
    {
        public GetMenuSectionRequest(string buisnessId) : base("businesses/{id}/menusections")
        {
            this.Segment("id", buisnessId);
        }
    }
}
