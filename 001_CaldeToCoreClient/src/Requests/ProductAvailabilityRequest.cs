/*
 * GETs analytics/catalog for one id, with the id filling {id}, and reads the payload as a
 * MoMObject like the MoM analytics requests do.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class ProductAvailabilityRequest : FenvolixBaseRequest<MoMObject>
    {
        public ProductAvailabilityRequest(string id) : base("analytics/catalog/{id}")
        {
            this.Get().Segment("id",id);
        }
    }
}
