/*
 * Holds sales figures for a current and a last month: each has a date range, a sales total, an
 * order count and a growth value, with a rolling-month set alongside. It also holds sales and
 * counts for today, yesterday and pending orders, product totals, top products and order lists.
 * The constructor creates empty Active and Completed lists so callers can add to them at once. No
 * figure is derived here; every value is stored as assigned.
 */
using CaldeTo.Core.Client.Helpers;
using System;
using System.Collections.Generic;

namespace CaldeTo.Core.Client.Models
{
    public class MoMObject
    {
        /// <summary>
        /// Only Active and Completed are preallocated, while Orders and TopProducts remain null
        /// until set, so callers must check those two before enumerating.
        /// </summary>
        public MoMObject()
        {
            Active = new List<Order>();
            Completed = new List<Order>(); 
        }

        public DateTime StartDate1
        {
            get; set;
        }

        public DateTime EndDate1
        {
            get; set;
        }

        public decimal CurrentMonthSales
        {
            get; set;
        }

        public int CurrentMonthOrderCount
        {
            get; set;
        }

        public DateTime StartDate
        {
            get; set;
        }

        public DateTime EndDate
        {
            get; set;
        }

        public decimal LastMonthSales
        {
            get; set;
        }

        public int LastMonthOrderCount
        {
            get; set;
        }

        /// <summary>
        /// Stored as given and not derived from CurrentMonthSales and LastMonthSales, so it can
        /// disagree with them if either is changed afterwards.
        /// </summary>
        public decimal Growth
        {
            get; set;
        }

        public DateTime RollingCurrentMonthStartDate
        {
            get; set;
        }

        public DateTime RollingCurrentMonthEndDate
        {
            get; set;
        }

        public decimal RollingCurrentMonthSales
        {
            get; set;
        }

        public int RollingCurrentMonthCount
        {
            get; set;
        }

        public DateTime RollingLastMonthStartDate
        {
            get; set;
        }

        public DateTime RollingLastMonthEndDate
        {
            get; set;
        }

        public decimal RollingLastMonthSales
        {
            get; set;
        }

        public int RollingLastMonthCount
        {
            get; set;
        }

        public decimal RollingMoMGrowth
        {
            get; set;
        }

        public List<TopProduct> TopProducts
        {
            get; set;
        }

        public List<Order> Orders
        {
            get; set;
        }

        /// <summary>
        /// Starts as an empty list from the constructor, but the setter accepts null.
        /// </summary>
        public List<Order> Active
        {
            get; set;
        }

        public List<Order> Completed
        {
            get; set;
        }

        public decimal TodaySales
        {
            get; set;
        }

        public decimal YesterdaySales
        {
            get; set;
        }

        public decimal pendingSales
        {
            get; set; 
        }

        public int YesterdaySalesCount
        {
            get; set;
        }

        public int TodaySalesCount
        {
            get; set;
        }

        public int PendingSalesCount
        {
            get; set;
        }

        public int TotalProducts
        {
            get; set;
        }

        public int TotalVisibleProducts
        {
            get; set;
        }

        public int TotalUnavailableProducts
        {
            get; set;
        }
    }
}
