/*
 * POSTs an email as a named parameter to users/search/ and reads the matching users as a page of
 * MeUser.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class SearchCustomerRequest : FenvolixBaseRequest<FenvolixPageData<MeUser>>
    {
        public SearchCustomerRequest(string email) : base ("users/search/")
        {
            this.Post().Parameter("email",email);
        }
    }
}
