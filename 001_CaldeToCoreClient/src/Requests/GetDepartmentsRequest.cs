/*
 * Builds three store catalogue requests, each expecting paged MenuItem data. Each one fills the
 * store id into a V2 businesses path, and the section request also fills the department id. The
 * trailing limit segment is always fixed at 10.
 */
using CaldeTo.Core.Client.Extensions;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Responses;

namespace CaldeTo.Core.Client.Requests
{
    public class GetDepartmentsRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        public GetDepartmentsRequest(string storeId) : base("businesses/V2/{storeId}/departments/{limit}")
        {
            // No verb is chosen in these constructors, so it stays whatever the base request sets.
            // For storeId s1, the path becomes businesses/V2/s1/departments/10.
            this.Segment("storeId", storeId).Segment("limit", 10.ToString());
        }
    }

    public class GetHealthyDepartmentsRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        public GetHealthyDepartmentsRequest(string storeId) : base("businesses/V2/{storeId}/healthydepartments/{limit}")
        {
            this.Segment("storeId", storeId).Segment("limit", 10.ToString());
        }
    }

    public class GetDepartmentSectionRequest : FenvolixBaseRequest<FenvolixPageData<MenuItem>>
    {
        public GetDepartmentSectionRequest(string storeId, string deptId) : base("businesses/V2/{storeId}/categories/{deptId}/{limit}")
        {
            this.Segment("storeId", storeId).Segment("deptId", deptId).Segment("limit", 10.ToString());
        }
    }
}
