/*
 * Year-to-date sales and order counts, with a gender breakdown and average pickup and delivery
 * figures.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;

    public class YTDObject
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public decimal YtdSales { get; set; }
        public int YtdCount { get; set; }
        public int MaleGenderCount { get; set; }
        public int FemaleGenderCount { get; set; }
        public int UnkownGenderCount { get; set; }

        /// <summary>
        /// Sums the three counts as integers and widens the result, so 3, 5 and 2 give 10.0.
        /// </summary>
        public double AllGenderCount { get { return this.MaleGenderCount + this.FemaleGenderCount + this.UnkownGenderCount; } }

        public decimal PickupAverage { get; set; }
        public decimal DeliveryAverage { get; set; }
    }
}
