using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// Orders on the host from the start: the order list on the profile, a past order's details,
    /// claims, reorder and sharing, self-checkout from a lane QR code, ATH Movil payments answered
    /// at the host, EBT orders and the EBT payment choice, and unknown QR codes.
    /// </summary>
    [Collection("Backend")]
    public class OrdersTests
    {
        /// <summary>
        /// A scan command carrying a lane-1 self-checkout URL on the host the app accepts as a
        /// station.
        /// </summary>
        const string LaneQr = "scan https://caldeto.example/selfcheckout?lid=lane-1";

        [Fact]
        public async Task ProfileListsTheOrdersAndOpensAPastOrder()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // The profile opens on the orders in progress and a list of three orders.
            phone.Do("tap profileCard");
            Assert.StartsWith("== ProfileActivity ==", phone.Shown);
            Assert.Contains("#ordersInProgressTitle \"Orders in progress\"", phone.Shown);
            Assert.Contains("#confirmation_lbl \"G7H8J9\"", phone.Shown);
            Assert.Contains("RecyclerView #ordersList (3 rows)", phone.Shown);
            Assert.Contains("#orderNameLbl \"A1B2C3\"", phone.Shown);

            // Index 2 is the third order, A1B2C3.
            phone.Do("tap orderContainer:2");
            Assert.StartsWith("== OrderDetailsActivity ==", phone.Shown);
            Assert.Contains("#barTitle \"A1B2C3\"", phone.Shown);
            // The two milk lines are one row of 2.
            Assert.Matches("#descriptionLbl \"Whole Milk \"[^\\[]*#amountLbl \"2\"", phone.Shown);
            Assert.Contains("#finalTotal \"$25.32\"", phone.Shown);

            // Opened again on the same, already grouped order, the milk row keeps its 2.
            phone.Do("back", "tap orderContainer:2");
            Assert.Matches("#descriptionLbl \"Whole Milk \"[^\\[]*#amountLbl \"2\"", phone.Shown);

            // G7H8J9 lists cheese, juice, then cheese again with a side: that cheese is a row of
            // its own, and the side stays with it, not with the juice.
            phone.Do("back", "tap orderContainer:0");
            // The juice row's option list must have no rows.
            Assert.Matches("#descriptionLbl \"Orange Juice \"[^\\[]*#lstOptionsCart \\(0 rows\\)", phone.Shown);
            // The side "Sliced" stays with the second cheese row.
            Assert.Contains("#nameLbl \"Sliced\"", phone.Shown);
        }

        [Fact]
        public async Task ClaimForTwoItemsOfAPastOrder()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // refundLabel opens the claim question, and its primary button leads to the item
            // picker.
            phone.Do("tap profileCard", "tap orderContainer:2", "tap refundLabel", "tap questionPopupPrimaryButton");
            Assert.StartsWith("== ItemPickerActivity ==", phone.Shown);
            Assert.Contains("#productTitle_lbl \"Holsum Sliced Bread\"", phone.Shown);

            // Checks the first and third items and submits them as one claim.
            phone.Do("tap pickerCheck:0", "tap pickerCheck:2", "tap pickerDone");
            Assert.StartsWith("== OrderDetailsActivity ==", phone.Shown);
            // The claim id is any run of word characters after "claim-".
            Assert.Matches("message: \"Claim claim-\\w+ received for order A1B2C3", phone.Shown);
            // The request log shows that the claim reached the server and got a 200.
            Assert.Contains(phone.Server.Requests, r => r.Method == "POST" && r.Path.EndsWith("/businesses/claim/product") && r.Status == 200);
        }

        [Fact]
        public async Task ReorderPutsThePastOrderIntoTheCart()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // Option 1 confirms the reorder, which returns to the start screen.
            phone.Do("tap profileCard", "tap orderContainer:2", "tap reloadOrder", "pick 1");
            Assert.StartsWith("== StartActivity ==", phone.Shown);
            Assert.Contains("> toast: The items were added to your cart.", phone.Shown);

            phone.Do("tap cartButton");
            Assert.Contains("#descriptionLbl \"Whole Milk 1 gallon\"", phone.Shown);
            // No closing quote, so any size text after the name matches.
            Assert.Contains("#descriptionLbl \"Strawberries", phone.Shown);
            // Sliced Bread is out of stock, so the reorder leaves it out.
            Assert.DoesNotContain("Sliced Bread", phone.Shown);
        }

        [Fact]
        public async Task ShareAnOrderWithAFriend()
        {
            // A different user, whose second order is K1L2M3.
            await using var phone = await PhoneSession.StartAsync("luis@example.com", "luis-pass-1");

            phone.Do("tap profileCard", "tap orderContainer:1");
            Assert.Contains("#barTitle \"K1L2M3\"", phone.Shown);
            phone.Do("tap shareOrder");
            Assert.Contains("#name \"Marta Colon\"", phone.Shown);

            // Choosing the friend shares the order and returns to the profile.
            phone.Do("tap friendContainer");
            Assert.StartsWith("== ProfileActivity ==", phone.Shown);
            phone.Do("tap orderContainer:1");
            Assert.Contains("#friendNameLabel \"Marta Colon\"", phone.Shown);
            // Once shared, the order names the friend and no longer offers sharing.
            Assert.DoesNotContain("#shareOrder", phone.Shown);
        }

        [Fact]
        public async Task LaneQrOrderIsPaidWithASavedCard()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // Closing the camera without a code stops the loading it started.
            Assert.DoesNotContain("#progressBar", phone.Do("tap profileCard", "tap qrPayaButton2", "tap camera_close"));
            phone.Do("tap qrPayaButton2", LaneQr);
            Assert.Contains("> toast: Self checkout QR code scanned successfully.", phone.Shown);

            // orderButton on the home screen opens the self-checkout order the scan created.
            phone.Do("tap homeButton", "tap orderButton");
            Assert.StartsWith("== SelfCheckoutActivity ==", phone.Shown);
            Assert.Contains("#orderTotal \"Total: $16.54\"", phone.Shown);
            Assert.Contains("#nameLbl \"\\uf111\\uf111\\uf111\\uf111 4242\"", phone.Shown);

            // cardContainer:3 is the saved card among the payment choices.
            phone.Do("tap cardContainer:3");
            Assert.Contains("> toast: Payment successful.", phone.Shown);
            Assert.StartsWith("== StartActivity ==", phone.Shown);
            // After payment the start screen's order total reads $11.77 in place of the order's
            // $16.54.
            Assert.Contains("#orderTotalLabel \"$11.77\"", phone.Shown);
        }

        [Fact]
        public async Task AthMovilPaymentDeclinedThenApproved()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            // Sets up the same lane-1 self-checkout order as the test above.
            phone.Do("tap profileCard", "tap qrPayaButton2", LaneQr, "tap homeButton", "tap orderButton");

            phone.Do("tap cardContainer:0");
            Assert.Contains("> open android.intent.action.VIEW athm://payment", phone.Shown);
            // athm decline answers the hand-off at the host in place of the ATH Movil app.
            phone.Do("athm decline");
            Assert.Contains("ATH Movil: declined the payment of 16.54", phone.Shown);
            Assert.Contains("> toast: Your ATH Movil payment could not be completed.", phone.Shown);
            // The order stays unpaid at $16.54.
            Assert.Contains("#orderTotalLabel \"$16.54\"", phone.Shown);

            // Opens the order again and hands off a second time before approving.
            phone.Do("tap orderButton", "tap cardContainer:0", "tap cardContainer:0", "athm approve");
            Assert.Contains("> toast: ATH Movil payment completed.", phone.Shown);
            Assert.Contains("== StartActivity ==", phone.Shown);
            Assert.Contains("#orderTotalLabel \"$11.77\"", phone.Shown);
            // The completion call reached the server and got a 200.
            Assert.Contains(phone.Server.Requests, r => r.Path.EndsWith("/selfcheckout/sc/complete") && r.Status == 200);

            // ATH Movil approves the second hand-off too: the order is paid, so it is refused.
            phone.Do("athm approve");
            Assert.Contains("> toast: ATH Movil payment failed.", phone.Shown);
            // The order is already paid, so the server answers the PUT with 409 Conflict.
            Assert.Contains(phone.Server.Requests, r => r.Method == "PUT" && r.Path.EndsWith("/orders") && r.Status == 409);
        }

        [Fact]
        public async Task StaffCompletesAnEbtOrderAndEbtSetsTheNonEbtItemsAside()
        {
            await using (var staff = await PhoneSession.StartAsync("admin@example.com", "admin-pass-1"))
            {
                // A staff user opens the waiting EBT order N4P5Q6.
                staff.Do("tap snapbackCard", "tap order_panel_ll");
                Assert.StartsWith("== EbtOrderActivity ==", staff.Shown);
                Assert.Contains("#ebtTotalLabel \"EBT: $11.57\"", staff.Shown);
                // EBT covers $11.57 of the $16.56 total.
                Assert.Contains("#orderTotalLabel \"Total: $16.56\"", staff.Shown);

                Assert.Contains("title: \"How was the delivery fee paid?\"", staff.Do("tap completeEbtButton"));
                // Option 1 answers the delivery-fee question and completes the payment.
                staff.Do("pick 1");
                Assert.StartsWith("== EbtOrdersActivity ==", staff.Shown);
                Assert.Contains("> toast: EBT payment completed.", staff.Shown);
                Assert.Contains("#noEbtOrdersLabel \"No EBT orders are waiting.\"", staff.Shown);
                // The completed order leaves the waiting list.
                Assert.DoesNotContain("N4P5Q6", staff.Shown);
            }

            await using var ana = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            // Fills the cart with the items at add buttons 6 and 10, the milk and the lager.
            ana.Do("tap deliveryCard", "row 0", "tap enterButton", "tap addToCartBtn:6", "tap AddToCartBtn", "tap addToCartBtn:10", "tap AddToCartBtn");
            ana.Do("tap homeButton", "tap profileCard", "tap orderContainer:0", "tap changePayment");
            // EBT is one of the payment choices for the first order.
            Assert.Contains("#nameLbl \"EBT\"", ana.Shown);

            // Yes keeps the lager, so the question comes again; No sets it aside and pays with EBT.
            const string question = "TextView \"Keep the non-EBT items in your cart?\"";
            // cardContainer:1 is EBT; with a non-EBT item in the cart it asks before paying.
            Assert.Contains(question, ana.Do("tap cardContainer:1"));
            Assert.Contains(question, ana.Do("pick 0", "tap cardContainer:1"));
            ana.Do("pick 1", "pick 1", "pick 1");
            // The toast explains that EBT covers the EBT items only.
            Assert.Contains("> toast: This card can only pay for EBT items.", ana.Shown);
            ana.Do("tap cartButton");
            Assert.Contains("#descriptionLbl \"Whole Milk 1 gallon\"", ana.Shown);
            // Only the milk remains in the cart.
            Assert.Contains("#cartAmountLbl \"1 product\"", ana.Shown);
            Assert.DoesNotContain("Craft Lager", ana.Shown);
        }

        [Fact]
        public async Task FeedbackRedirectShowsTheRefusalThenRatesTheOrder()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // The notification's redirect opens the feedback screen for order o-1, shown as
            // A1B2C3; sending at once with no comment is refused.
            phone.Do("push message=How was your order?|redirect=deli/letusknow/o-1|push-id=push-8", "notification", "tap sendFeedbackButton");
            Assert.StartsWith("== LetUsKnowActivity ==", phone.Shown);
            Assert.Contains("> toast: Please write a comment about order A1B2C3.", phone.Shown);

            // Writes a comment and picks rating option 4 before sending again.
            phone.Do("type feedbackComment Fresh and on time", "tap feedbackRating", "pick 4", "tap sendFeedbackButton");
            Assert.Contains("> toast: Thank you! Your feedback on order A1B2C3 was sent.", phone.Shown);
        }

        [Fact]
        public async Task UnknownQrCodesAreRefused()
        {
            await using var phone = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // A URL on another host is refused as a station code.
            phone.Do("tap profileCard", "tap qrPayaButton2", "scan https://shop.example/pay?lid=lane-1");
            Assert.Contains("> toast: Invalid station QR code.", phone.Shown);

            // The right host with an unknown lane is taken as a code, but the order is refused for
            // that station.
            phone.Do("tap qrPayaButton2", "scan https://caldeto.example/selfcheckout?lid=lane-9");
            Assert.Contains("> toast: The order could not be placed at this station.", phone.Shown);
            // The log shows that no checkout request for lane-1 went out, so the lane-1 code from
            // the refused host was never used.
            Assert.DoesNotContain(phone.Server.Requests, r => r.Path.Contains("/selfcheckout/checkout/") && r.Path.Contains("lane-1"));
        }
    }
}
