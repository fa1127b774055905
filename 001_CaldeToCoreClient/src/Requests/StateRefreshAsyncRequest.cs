/*
 * GETs users/refreshstate and reads the payload as a StateVariable; only the path and verb are
 * set.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
namespace CaldeTo.Core.Client.Requests
{
    public class StateRefreshAsyncRequest: FenvolixBaseRequest<StateVariable>
    {
        public StateRefreshAsyncRequest(): base("users/refreshstate")
        {
            this.Get();
        }
    }
}
