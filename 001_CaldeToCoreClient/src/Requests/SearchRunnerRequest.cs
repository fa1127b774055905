/*
 * POSTs an email as a named parameter to users/searchrunner/ and reads the matches as a page of
 * RunnerObject.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class SearchRunnerRequest : FenvolixBaseRequest<FenvolixPageData<RunnerObject>>
    {
        public SearchRunnerRequest(string email) : base ("users/searchrunner/")
        {
            this.Post().Parameter("email",email);
        }
    }
}
