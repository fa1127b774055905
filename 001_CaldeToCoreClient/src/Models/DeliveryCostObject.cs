/*
 * Delivery cost estimate data: distance, cost, a display time text with low and high minute
 * bounds, and traffic conditions.
 */
namespace CaldeTo.Core.Client.Models
{
    public class DeliveryCostObject
    {
        public double ActualDistance { get; set; }
        public double Cost { get; set; }
        public string EstimatedTimeText { get; set; }
        public int RealMinutesHigh { get; set; }
        public int RealMinutesLow { get; set; }
        public string TrafficConditions { get; set; }
    }
}
