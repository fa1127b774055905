/*
 * POSTs a NewBusiness object as the request body to businesses/new and expects the untyped base
 * response.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;
namespace CaldeTo.Core.Client.Requests
{
    public class PostNewBusinessRequest : FenvolixBaseRequest
    {
        public PostNewBusinessRequest(NewBusiness obj):base("businesses/new")
        {
            this.Post().Content(obj);
        }
    }
}
