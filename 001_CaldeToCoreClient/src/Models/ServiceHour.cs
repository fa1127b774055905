/*
 * A service time slot with start and end times, whether it is available, and its additional and
 * actual cost.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    public class ServiceHour
    {
        public DateTime Time { get; set; }

        public DateTime EndTime { get; set; }

        public decimal AdditionalCost { get; set; }

        public bool IsAvailable { get; set; }

        public decimal ActualCost { get; set; }
    }
}
