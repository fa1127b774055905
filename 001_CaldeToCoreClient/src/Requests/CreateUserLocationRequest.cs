/*
 * Posts a new location for the current user; the name, the address, both instruction fields and
 * the coordinates all go as string parameters.
 */
namespace CaldeTo.Core.Client.Requests {
    using CaldeTo.Core.Client.Extensions;
    using CaldeTo.Core.Client.Models;
    using Newtonsoft.Json;
    using System.Net.Http;
    using System.Web;
    
    public class CreateUserLocationRequest : FenvolixBaseRequest<UserLocation> {
        
        /// <summary>
        /// Latitude and longitude are taken as strings and passed through unchanged, so their
        /// format is up to the caller.
        /// </summary>
        public CreateUserLocationRequest(string name, string addressLine, string instructions, string additionalInstructions, string lat, string lon) : 
                base("users/me/locations/new") {
            this.Post().Parameter("name", name).Parameter("addressLine", addressLine).Parameter("instructions", instructions).Parameter("additionalInstructions", additionalInstructions).Parameter("lat", lat).Parameter("lon", lon);
        }
    }
}
