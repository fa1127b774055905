/*
 * Builds two GET requests that return paged DeliveryCoverage data. One targets a single coverage
 * record by filling the {id} slot of its path, and the other lists all coverages with no
 * arguments.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetDeliveryCoverageRequest : FenvolixBaseRequest<FenvolixPageData<DeliveryCoverage>>
    {
        public GetDeliveryCoverageRequest(string id) : base("businesses/deliverycoverage/{id}")
        {
            this.Get().Segment("id", id);
        }
    }

    public class GetDeliveryCoveragesRequest : FenvolixBaseRequest<FenvolixPageData<DeliveryCoverage>>
    {
        public GetDeliveryCoveragesRequest() : base("businesses/deliverycoverages")
        {
            this.Get();
        }
    }
}
