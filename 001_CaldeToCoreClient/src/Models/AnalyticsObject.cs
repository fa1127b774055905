/*
 * Groups analytics results: five plain counts, three series of DataObject points, and one series
 * of AccountingObject entries.
 */
using System;
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class AnalyticsObject
    {
        public int Count1 { get; set; }
        public int Count2 { get; set; }
        public int Count3 { get; set; }
        public int Count4 { get; set; }
        public int Count5 { get; set; }
        public List<DataObject> Strand1 { get; set; }
        public List<DataObject> Strand2 { get; set; }
        public List<DataObject> Strand3 { get; set; }
        public List<AccountingObject> Strand4 { get; set; }

        /// <summary>
        /// One point of a series: a Count for a Segment, dated twice, once as a DateTime and once
        /// as an int Unix value.
        /// </summary>
        public class DataObject
        {
            public int Count { get; set; }
            public int Segment { get; set; }
            public DateTime Date { get; set; }
            public int Unix { get; set; }
        }
    }
}
