/*
 * A saved delivery address for the user: coordinates held both as a LatLon and as Lat and Lon
 * strings, delivery availability, distance and cost, and a display string for the cost.
 */
namespace CaldeTo.Core.Client.Models
{
    using CaldeTo.Core.Client.Helpers;

    public class UserLocation
    {
        public string Id { get; set; }
        public string AdditionalInstructions { get; set; }
        public string AddressLine { get; set; }
        public LatLon Geo { get; set; }
        public string Instructions { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeliveryAvailable { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public int UserId { get; set; }
        public string Lat { get; set; }
        public string Lon { get; set; }
        public double DeliveryCost { get; set; }

        public string FormattedDeliveryCost
        {
            get
            {
                string formattedDeliveryCost = string.Empty;

                // Costs below one, including zero and negatives, show as an empty string. From one
                // upward, the cost is formatted as currency in the current culture, so 3.5 gives
                // "$3.50" under en-US.
                if (this.DeliveryCost == 0)
                {
                    formattedDeliveryCost = "";
                }
                else if (this.DeliveryCost < 1)
                {
                    formattedDeliveryCost = "";
                }
                else
                {
                    formattedDeliveryCost = string.Format("{0:c}", this.DeliveryCost);
                }

                return formattedDeliveryCost;
            }
        }

        public double DeliveryDistance { get; set; }
    }
}
