/*
 * Holds three GET requests on the analytics/mom routes, and all of them read a MoMObject. One is
 * per store on the V2 route, one is yearly, and one is yearly per store.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class MoMStoreAnalyticsRequest : FenvolixBaseRequest<MoMObject>
    {
        public MoMStoreAnalyticsRequest(string id): base("analytics/mom/V2/{id}")
        {
            // The id fills the {id} placeholder; the route that is not per store is
            // MoMAnalyticsRequest.
            this.Get().Segment("id",id);
        }
    }
    
    public class MoMYearAnalyticsRequest : FenvolixBaseRequest<MoMObject>
    {
        public MoMYearAnalyticsRequest(): base("analytics/mom/year")
        {
            this.Get();
        }
    }

    public class MoMYearStoreAnalyticsRequest : FenvolixBaseRequest<MoMObject>
    {
        /// <summary>
        /// The id fills the {id} placeholder of the yearly route.
        /// </summary>
        public MoMYearStoreAnalyticsRequest(string id): base("analytics/mom/year/{id}")
        {
            this.Get().Segment("id",id);
        }
    }
}
