/*
 * Geocodes a latitude and longitude string placed in the {latlon} path slot; no verb is set, so
 * the base default applies.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class GeocodeLatLonRequest : FenvolixBaseRequest<GeoCodingObject> {
        
        public GeocodeLatLonRequest(string latlon) : 
                base("deliveries/{latlon}/geocode") {
            this.Segment("latlon", latlon);
        }
    }
}
