/*
 * Issues a GET with no arguments for sales analytics and expects one AnalyticsObject.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetRevenueAnalyticsRequest : FenvolixBaseRequest<AnalyticsObject>
    {
        public GetRevenueAnalyticsRequest() : base("analytics/sales")
        {
            this.Get();
        }
    }
}
