/*
 * Report rows for the client. ReportData pairs a numeric Amount with preformatted strings, keeps
 * dates both as strings and as an ActualDate value, and may carry a list of ReportDetail rows.
 * Each ReportDetail holds a name, a total as text and a count for one week number.
 */
namespace CaldeTo.Core.Client.Models
{
    using System;
    using System.Collections.Generic;

    public class ReportData
    {

        public decimal Amount { get; set; }
        public string AmountString { get; set; }
        public string Type { get; set; }
        public string Date { get; set; }
        public string DateString { get; set; }
        public DateTime ActualDate { get; set; }

        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public int? BusinessId { get; set; }
        public string TransactionDate { get; set; }

        public string Message { get; set; }
        public string Week { get; set; }
        public List<ReportDetail> Detail { get; set; }
    }

    public class ReportDetail
    {
        public int WeekNumber { get; set; }
        public string Name { get; set; }
        public string Total { get; set; }
        public int Count1 { get; set; }
    }
}
