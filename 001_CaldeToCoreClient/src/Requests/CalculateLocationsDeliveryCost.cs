/*
 * Fetches a page of user locations with delivery costs for a given location id.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using CaldeTo.Core.Client.Responses;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CalculateLocationsDeliveryCost : FenvolixBaseRequest<FenvolixPageData<UserLocation>> {
        
        public CalculateLocationsDeliveryCost(string locationId) : 
                base("deliveries/locationswithcost") {
            // The query key here is lowercase locationid, while CalculateLocationsWithDeliveryCost
            // sends locationId to a differently cased path.
            this.Query("locationid", locationId);
        }
        
        public CalculateLocationsDeliveryCost(string locationId, string storeId) : 
                base("deliveries/locationswithcost") {
            this.Query("locationid", locationId);
        }
    }
}
