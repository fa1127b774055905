/*
 * Requests the fast business list as paged PlainBusiness data. The parameterless constructor sends
 * no location, while the second overload adds the location id through Parameter on top of the same
 * GET.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetFastBusinessRequest : FenvolixBaseRequest<FenvolixPageData<PlainBusiness>>
    {
        public GetFastBusinessRequest() : base("businesses/fast")
        {
            this.Get();
        }

        public GetFastBusinessRequest(string locationId) : base("businesses/fast")
        {
            this.Get().Parameter("locationId", locationId);
        }
    }
}
