/*
 * Gets analytics/wow as a WoWObject, with no arguments, segments or query values.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class WoWAnalyticsRequest : FenvolixBaseRequest<WoWObject>
    {
        public WoWAnalyticsRequest() : base("analytics/wow")
        {
            this.Get();
        }
    }
}
