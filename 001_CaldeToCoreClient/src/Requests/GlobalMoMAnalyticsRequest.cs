/*
 * Builds a GET on analytics/mom that reads a MoMObject. It uses the same path and verb as
 * MoMAnalyticsRequest.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class GlobalMoMAnalyticsRequest : FenvolixBaseRequest<MoMObject>
    {
        public GlobalMoMAnalyticsRequest() : base("analytics/mom")
        {
            this.Get();
        }
    }
}
