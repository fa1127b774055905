/*
 * A calendar date paired with the service time slots offered on it.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;
    using System.Collections.Generic;

    public class ServiceDate
    {
        public DateTime Date { get; set; }

        public IEnumerable<ServiceHour> Times { get; set; }
    }
}
