
/*
 * Payload for adding a location to the business named by BusinessId, carrying the address, service
 * flags, order contacts and notification settings. Coordinates travel as Lat and Lon strings
 * rather than the numeric Geo pair that an existing location uses, and OperatingHours has no fixed
 * type.
 */
namespace CaldeTo.Core.Client.Models
{
    public class NewLocation
    {
        public string BusinessId { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string DirectionsText { get; set; }
        public string Name { get; set; }
        public bool HasSeatedDinning { get; set; }
        public bool IsDeliveryAvailable { get; set; }
        public bool IsTakeOutAvailable { get; set; }
        public object OperatingHours { get; set; }
        public string OrderEmail { get; set; }
        public string OrderPhone { get; set; }
        public string Phone { get; set; }
        public bool ReceiveEmail { get; set; }
        public bool ReceiveSms { get; set; }
        public string Lat { get; set; }
        public string Lon { get; set; }
    }
}
