/*
 * Covers three push notification calls. The first GETs the list as paged PushNotification data.
 * The other two POST a PushNotification body to the create or update path and declare no typed
 * result.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetPushNotifcationsRequest : FenvolixBaseRequest<FenvolixPageData<PushNotification>>
    {
        public GetPushNotifcationsRequest() : base("marketing/push/list")
        {
            this.Get();
        }
    }

    /// <summary>
    /// Create and update differ only in the path; both send the whole object as the body.
    /// </summary>
    public class CreatePushNotifcationsRequest : FenvolixBaseRequest
    {
        public CreatePushNotifcationsRequest(PushNotification obj) : base("marketing/push/create")
        {
            this.Post().Content(obj);
        }
    }

    public class UpdatePushNotifcationsRequest : FenvolixBaseRequest
    {
        public UpdatePushNotifcationsRequest(PushNotification obj) : base("marketing/push/update")
        {
            this.Post().Content(obj);
        }
    }
}
