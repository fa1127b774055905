/*
 * Posts the plate type inside an anonymous object, so the content has a single member named type.
 */
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Extensions;

namespace CaldeTo.Core.Client.Requests
{
    public class UpdateLicensePlateInfoRequest : FenvolixBaseRequest
    {
        public UpdateLicensePlateInfoRequest(LicensePlateType type)
            : base("users/updatelicenseplate")
        {
            this.Post().Content(new { type });
        }
    }
}
