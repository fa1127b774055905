/*
 * Puts the week number into the path, so week 3 gives deliveries/runner/3. No verb and no typed
 * result are set.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetRunnerRevenueRequest : FenvolixBaseRequest
    {
        public GetRunnerRevenueRequest(int week) : base("deliveries/runner/{week}")
        {
            this.Segment("week", week.ToString());
        }
    }
}
