/*
 * Sales totals and order counts for a rolling current month and the rolling month before it, each
 * with its date range. The month-over-month growth figure is supplied as a value, not computed
 * here.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    public class WoWObject
    {
        public DateTime RollingCurrentMonthStartDate { get; set; }
        public DateTime RollingCurrentMonthEndDate { get; set; }
        public decimal RollingCurrentMonthSales { get; set; }
        public int RollingCurrentMonthCount { get; set; }

        public DateTime RollingLastMonthStartDate { get; set; }
        public DateTime RollingLastMonthEndDate { get; set; }
        public decimal RollingLastMonthSales { get; set; }
        public int RollingLastMonthCount { get; set; }

        public decimal RollingMoMGrowth { get; set; }
       }
}
