using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    /// <summary>
    /// The response is a plain bool from the activate route.
    /// </summary>
    public class VerifySecurityCharge : FenvolixBaseRequest<bool>
    {
        public VerifySecurityCharge(string id) : base("users/me/cards/old/activate/{id}")
        {
            // Query is used for the {id} placeholder here, where the other path-id requests use
            // Segment.
            this.Post().Query("id", id);
        }
    }
}
