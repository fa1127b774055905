/*
 * Builds a GET on analytics/mom that reads a MoMObject, with no segments or query values added.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
namespace CaldeTo.Core.Client.Requests
{
    public class MoMAnalyticsRequest : FenvolixBaseRequest<MoMObject>
    {
        public MoMAnalyticsRequest(): base("analytics/mom")
        {
            this.Get();
        }
    }
}
