/*
 * Asks for the delivery cost between two points, sending the start, the end and the delivery
 * formula as query values.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CalculateDeliveryCostRequest : FenvolixBaseRequest<DeliveryCostObject> {
        
        public CalculateDeliveryCostRequest(string startLatLon, string endLatLon, CaldeTo.Core.Client.Enums.DeliveryFormula type) : 
                base("deliveries/cost") {
            // No verb call such as Post is made, so the request uses whatever method the base
            // class starts with.
            this.Query("startLatLon", startLatLon).Query("endLatLon", endLatLon).Query("type", type);
        }
    }
}
