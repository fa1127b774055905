/*
 * Holds one accounting entry of the kind listed in AnalyticsObject.Strand4: Gross is kept as text,
 * while each party's cut is a decimal, next to order counts, user counts and a DateText label.
 */
namespace CaldeTo.Core.Client.Models
{
    public class AccountingObject
    {
        public string Gross { get; set; }
        public decimal BusinessCut { get; set; }
        public decimal FenvolixCut { get; set; }
        public decimal ProcessingCut { get; set; }
        public decimal DeliveryCut { get; set; }
        public decimal RunnersCut { get; set; }
        public int TotalOrders { get; set; }
        public int NewUsers { get; set; }
        public int TotalUsers { get; set; }
        public string DateText { get; set; }
    }
}
