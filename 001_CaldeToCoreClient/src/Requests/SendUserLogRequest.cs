/*
 * POSTs a UserLog object as the body to users/userlog and expects no typed payload.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;

namespace CaldeTo.Core.Client.Requests
{
    public class SendUserLogRequest : FenvolixBaseRequest
    {
        public SendUserLogRequest(UserLog obj) : base("users/userlog")
        {
            this.Post().Content(obj);
        }
    }
}
