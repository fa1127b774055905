/*
 * Requests a page of user locations with delivery costs, passing the location id as the locationId
 * query value; no verb is set here.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CalculateLocationsWithDeliveryCost : FenvolixBaseRequest<FenvolixPageData<UserLocation>> {
        
        public CalculateLocationsWithDeliveryCost(string locationId) : 
                base("deliveries/locationsWithCost") {
            this.Query("locationId", locationId);
        }
    }
}
