/*
 * Pages a navigation choice can name, numbered in order from Home 0 to Tutorial 14. Inserting a
 * member renumbers every later page.
 */
namespace CaldeTo.Core.Client.Enums
{
    public enum PageType
    {
        Home,
        Profile,
        Orders,
        PaymentMethods,
        ContactUs,
        Deliveries,
        NearBusinesses,
        Analytics,
        UserLocations,
        LogOut,
        UserAnalytics,
        RevenueAnalytics,
        QRCode,
        BusinessApprovals,
        Tutorial
    }
}
