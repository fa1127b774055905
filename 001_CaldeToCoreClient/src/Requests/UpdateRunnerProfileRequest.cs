/*
 * Puts the whole RunnerObject as content to users/runner, with no id in the route or the query.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateRunnerProfileRequest : FenvolixBaseRequest<RunnerObject>
    {
        public UpdateRunnerProfileRequest(RunnerObject updatedProfile)
            : base("users/runner")
        {
            this.Put().Content(updatedProfile);
        }
    }
}
