/*
 * Drives the app on the host through friend codes, push messages, notification paging and the
 * admin's staff cards. Each test starts its own PhoneSession signed in as a seeded account and
 * checks the screen text that Shown holds after each command. Assertions look for marker lines
 * such as '#id "text"', '#list (N rows)' and '> toast: ...', and Between cuts out one list's part
 * of the screen so that a name is checked in the right list. The staff test computes its expected
 * totals from the stub server's seed file instead of fixed figures, and calls Restart between
 * cards to begin again from the home screen with the sign-in kept.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using StubServer;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// Friends, notifications, push messages and the staff screens, on the host from the start.
    /// Marta (admin@example.com) has the friend code 7310-5524.
    /// </summary>
    [Collection("Backend")]
    public class SocialStaffTests
    {
        [Fact]
        public async Task TypedFriendCodeSendsARequestTheOtherUserAccepts()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // The field groups the eight typed digits in fours, so 73105524 reads back as
            // 7310-5524.
            s.Do("tap profileCard", "tap addFriendButton", "type friendCodeText 73105524");
            Assert.Contains("#friendCodeText [7310-5524]", s.Shown);
            s.Do("tap FriendSubmitButton");
            Assert.Contains("> toast: Friend request sent to Marta.", s.Shown);

            // Signs out through the menu and confirms with the first dialog choice, inside the
            // same session, so the same stub server still holds the request when the other account
            // signs in.
            s.Do("tap homeButton", "tap btnMenu", "tap profsignout", "pick 0");
            s.SignIn("admin@example.com", "admin-pass-1");
            s.Do("tap profileCard");
            // Between stops at the friends list, so the name must appear under the pending
            // requests; the same name in the friends list would not pass.
            Assert.Contains("#name \"Ana Rivera\"", Between(s.Shown, "#friendRequestsList", "#friendsList"));

            // Accepting opens a choice, and pick 1 takes its second entry; afterwards the request
            // list is empty and the name is found in the friends part, which ends at the
            // add-friend button.
            s.Do("tap accept", "pick 1");
            Assert.Contains("> toast: Friend request accepted.", s.Shown);
            Assert.Contains("#friendRequestsList (0 rows)", s.Shown);
            Assert.Contains("#name \"Ana Rivera\"", Between(s.Shown, "#friendsList", "#addFriendButton"));
        }

        [Fact]
        public async Task WrongFriendCodeShowsTheServersErrorAndOnlyAMarkedScanFillsTheCode()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            s.Do("tap profileCard", "tap addFriendButton", "type friendCodeText 12345678", "tap FriendSubmitButton");
            // The toast repeats the code that was typed, so an unknown code is reported by its own
            // value.
            Assert.Contains("> toast: No user has the friend code 12345678.", s.Shown);

            // A scan of the bare digits is rejected; only the scan carrying the prefix in the next
            // command fills the field, formatted like a typed code.
            s.Do("tap addFriendButton", "tap scanFriendCode", "scan 73105524");
            Assert.Contains("> toast: The QR code could not be read.", s.Shown);
            s.Do("tap scanFriendCode", "scan e2g-fc-73105524");
            Assert.Contains("#friendCodeText [7310-5524]", s.Shown);
        }

        [Fact]
        public async Task PushMessageShowsANotificationThatOpensItsRedirect()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // The notification is tapped before anything is checked, so the redirect the push left in
            // the app's static state is used up even when a check fails.
            var pushed = s.Do("push message=Your strawberries expire tomorrow|redirect=perishables|push-id=push-7");
            var opened = s.Do("notification");

            Assert.Contains("== StartActivity ==", pushed);
            Assert.Contains("> notification 0: Syvator ToGo: Your strawberries expire tomorrow", pushed);
            // The delivered push is reported back to the server, and the stub's recorded requests
            // must include that POST.
            Assert.Contains(s.Server.Requests, r => r.Method == "POST" && r.Path.EndsWith("users/interactions/push"));
            Assert.StartsWith("== PerishablesActivity ==", opened);
            // Among Ana's perishables: strawberries, bought 10 days ago with 5 days of shelf life (the
            // only item that expired 5 days ago), and milk.
            var expired = DateTime.UtcNow.AddDays(-5).AddHours(-4).ToString("d", CultureInfo.GetCultureInfo("en-US"));
            Assert.Contains("#perishableName \"Driscoll's Strawberries\"", opened);
            // The expected date is five days back, shifted by the same four hours that turn 12:00
            // UTC into 8:00 in the push-card test, and formatted with en-US "d" as month/day/year.
            Assert.Contains("#perishableExpiration \"Expires " + expired + "\"", opened);
            Assert.Contains("#perishableName \"Suiza Whole Milk\"", opened);
            // A second tap finds nothing, so opening the notification consumed it.
            Assert.Contains("! no notification is shown", s.Do("notification"));
        }

        [Fact]
        public async Task PickerCardListsTheStoresOrdersWaitingToBePickedAndPagesOnScroll()
        {
            await using var s = await PhoneSession.StartAsync("admin@example.com", "admin-pass-1");

            s.Do("tap pickerCard");
            // The unnumbered InRange check below needs the first order's label at index 0 or later
            // and no later than the second label's index, so both labels must be present with the
            // first one earlier; a missing second label gives an upper bound of -1 and fails.
            Assert.Contains("#pickerOrdersList (2 rows)", s.Shown);
            // Newest first: o-3 of today before o-6.
            Assert.InRange(s.Shown.IndexOf("#orderNameLbl \"G7H8J9\""), 0, s.Shown.IndexOf("#orderNameLbl \"R2S3T4\""));

            // The scroll must reach the orders path at the server with status 200, and the list
            // still has two rows, so the extra fetch added none.
            s.Do("scroll pickerOrdersList");
            Assert.Contains(s.Server.Requests, r => r.Path.Contains("/businesses/V2/b1/orders/fast/200/1/") && r.Status == 200);
            Assert.Contains("#pickerOrdersList (2 rows)", s.Shown);
        }

        [Fact]
        public async Task PushNotificationsCardOfTheTestAccountListsTheMarketingPushes()
        {
            await using var s = await PhoneSession.StartAsync("qa.tester@company.example", "qa-pass-1");

            s.Do("tap pushNotificationsCard");
            // The time is built by formatting 8:00 with en-US "t", for example "8:00 AM", so the
            // check follows that culture's short-time pattern.
            Assert.Contains("#message \"Weekend produce sale\"", s.Shown);
            // Delivered 2025-03-01 12:00 UTC, shown in AST.
            Assert.Contains("#timeLbl \"3/1/2025 " + new DateTime(2025, 3, 1, 8, 0, 0).ToString("t", CultureInfo.GetCultureInfo("en-US")) + " - Approved\"", s.Shown);
            Assert.Contains("#message \"Fresh bread every morning\"", s.Shown);
        }

        [Fact]
        public async Task NotificationListLoadsTheNextPageAtTheEnd()
        {
            await using var s = await PhoneSession.StartAsync("admin@example.com", "admin-pass-1");

            s.Do("tap notifyButton");
            Assert.Contains("#notifications_container (15 rows)", s.Shown);
            // Back from the camera, the screen resumes with the first page only once.
            Assert.Contains("#notifications_container (15 rows)", s.Do("tap qrPayaButton2", "tap camera_close"));
            // This message comes only with the next page, so its absence shows that the camera
            // round trip did not load more.
            Assert.DoesNotContain("\"Sales report for April 1 is ready\"", s.Shown);

            s.Do("scroll notifications_container");
            // Scrolling to the end adds two rows to the first fifteen.
            Assert.Contains("#notifications_container (17 rows)", s.Shown);
            Assert.Contains("\"Sales report for April 1 is ready\"", s.Shown);
        }

        [Fact]
        public async Task AdminStaffCardsShowTheSeededOrders()
        {
            await using var s = await PhoneSession.StartAsync("admin@example.com", "admin-pass-1");

            // Expected figures from the seed: sales are orders that are not cancelled, returned or
            // left unplaced; the rolling month is the last 30 days, the one before it days 30 to 60.
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "seed.json")));
            // Sales keep every seeded order whose status is not one of the eight listed values;
            // each order's DaysAgo then decides which window it counts in.
            var sales = seed["Orders"].Where(o => !new[] { 8, 9, 10, 11, 12, 13, 25, 29 }.Contains((int)o["Status"])).ToList();
            // Sum floors the total before formatting with en-US "C0", so 1234.56 shows as "$1,234"
            // and is never rounded up.
            string Sum(Func<int, bool> days) => Math.Floor(sales.Where(o => days((int)o["DaysAgo"])).Sum(o => (decimal)o["OrderTotal"])).ToString("C0", CultureInfo.GetCultureInfo("en-US"));
            int Count(Func<int, bool> days) => sales.Count(o => days((int)o["DaysAgo"]));
            // The top product is the MenuItemId group with the largest summed ExtendedPrice over
            // all sales; First takes a single group when two tie.
            var top = sales.SelectMany(o => o["Items"]).GroupBy(i => (string)i["MenuItemId"]).OrderByDescending(g => g.Sum(i => (decimal)i["ExtendedPrice"])).First();

            s.Do("tap globalAnalyticsCard");
            Assert.Contains("#TodaySales \"" + Sum(d => d == 0) + "\"", s.Shown);
            Assert.Contains("#TodayOrders \"" + Count(d => d == 0) + " orders\"", s.Shown);
            Assert.Contains("#CurrentWeekSales \"" + Sum(d => d < 30) + "\"", s.Shown);
            Assert.Contains("#CurrentWeekOrders \"" + Count(d => d < 30) + " orders\"", s.Shown);
            Assert.Contains("#PreviousWeekSales \"" + Sum(d => d >= 30 && d < 60) + "\"", s.Shown);
            var firstProduct = Between(s.Shown, "#productLayout", "#productSalesLbl");
            // Only the first item's Name from that group is checked, inside the first product
            // block shown.
            Assert.Contains((string)top.First()["Name"], firstProduct);
            // The product total keeps its cents: en-US "C" turns 89.5 into "$89.50".
            Assert.Contains("#productSalesLbl \"" + top.Sum(i => (decimal)i["ExtendedPrice"]).ToString("C", CultureInfo.GetCultureInfo("en-US")) + "\"", s.Shown);

            // Restart returns to the home screen with the same account, because the settings stay
            // in the session's data folder, so each card opens from a known starting point.
            s.Restart();
            s.Do("tap spaCard");
            Assert.StartsWith("== StoreAnalyticsActivity ==", s.Shown);
            // Every sale from today at business b1 must show its confirmation code; with no such
            // order the loop checks nothing.
            foreach (var order in sales.Where(o => (int)o["DaysAgo"] == 0 && (string)o["BusinessId"] == "b1"))
            {
                Assert.Contains("#confirmCode \"" + order["ConfirmationCode"] + "\"", s.Shown);
            }

            s.Restart();
            s.Do("tap deliveriesCard");
            Assert.Contains("#confirmation \"N4P5Q6\"", s.Shown);
            s.Do("tap orderRoot");
            Assert.StartsWith("== DeliveryDetailsActivity ==", s.Shown);
            // Tapping the order row opens its details, where the customer's full name appears.
            Assert.Contains("#deliveryCustomer \"Ana Rivera\"", s.Shown);
        }

        /// <summary>
        /// The part of the screen text between two markers.
        /// </summary>
        static string Between(string text, string from, string to)
        {
            var start = text.IndexOf(from, StringComparison.Ordinal);
            // A missing start marker fails with its name instead of causing an exception further
            // on.
            Assert.True(start >= 0, from + " is not on the screen");
            // The end marker is searched only after the start, so an earlier occurrence of it is
            // ignored.
            var end = text.IndexOf(to, start, StringComparison.Ordinal);
            // The slice includes the start marker and stops before the end marker, or runs to the
            // end of the text if that marker is absent: for "a #x b #y c", from "#x" to "#y", it
            // gives "#x b ".
            return text.Substring(start, (end < 0 ? text.Length : end) - start);
        }
    }
}
