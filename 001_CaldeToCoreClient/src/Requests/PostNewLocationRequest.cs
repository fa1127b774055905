/*
 * POSTs a NewLocation object as the request body to businesses/newlocation and expects the untyped
 * base response.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class PostNewLocationRequest : FenvolixBaseRequest
    {
        public PostNewLocationRequest(NewLocation obj) : base("businesses/newlocation")
        {
            this.Post().Content(obj);
        }
    }
}
