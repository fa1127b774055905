/*
 * Issues a GET with no arguments for available runners and expects paged RunnerObject data.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetRunnersRequest : FenvolixBaseRequest<FenvolixPageData<RunnerObject>>
    {
        public GetRunnersRequest() : base("deliveries/available")
        {
            this.Get();
        }
    }
}
