using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AndroidHost;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// The cart, item extras, checkout, payment methods and delivery locations, from the start on
    /// the host with the server stand-in.
    /// </summary>
    [Collection("Backend")]
    public class CartCheckoutTests
    {
        /// <summary>
        /// Enters Mercado Central for pickup from the home screen.
        /// </summary>
        static void EnterStore(PhoneSession s)
        {
            // Row 0 of the store list is the store that later dialogs call Mercado Central; the
            // assertion makes every later step fail at once if the store screen did not open.
            s.Do("tap deliveryCard", "row 0", "tap enterButton");
            Assert.StartsWith("== DynamicDepartmentsActivity ==", s.Shown);
        }

        /// <summary>
        /// Quick-adds the item shown at the given add button (in the store's department rows) with
        /// extra taps on plus.
        /// </summary>
        static void QuickAdd(PhoneSession s, int button, int plus = 0)
        {
            s.Do("tap addToCartBtn:" + button);
            // Each PlusBtn tap raises the sheet's amount by one, so plus = 2 puts three in the
            // cart.
            for (int i = 0; i < plus; i++)
            {
                s.Do("tap PlusBtn");
            }
            // The toast is read from the output of this final tap, not from Shown.
            Assert.Contains("toast: Item added.", s.Do("tap AddToCartBtn"));
        }

        /// <summary>
        /// Checkout from the cart; Ana's phone is not confirmed yet, so a wrong code is refused and
        /// the code the server texted is entered, and checkout then goes on.
        /// </summary>
        static string Checkout(PhoneSession s)
        {
            // Callers mostly use this for what it does and then read s.Shown; the returned text is
            // the output of the final submit only.
            s.Do("tap cartButton", "tap checkoutButton");
            Assert.Contains("\"Your phone number is not activated.\"", s.Shown);
            // Option 1 of the not-activated dialog opens the SMS code form.
            s.Do("pick 1");
            // 00000 has five digits, so it can never be the six-digit code searched for below.
            Assert.Contains("toast: Wrong SMS code.", s.Do("type PhoneEditText 00000", "tap PhoneSubmitButton"));
            var code = Regex.Match(s.Server.LastTextMessage, "[0-9]{6}").Value;
            return s.Do("type PhoneEditText " + code, "tap PhoneSubmitButton");
        }

        /// <summary>
        /// Stops the server, then runs the command that enters a store: an error shows and no
        /// spinner is left.
        /// </summary>
        static async Task ErrorShowsWithTheServerDown(PhoneSession s, string command)
        {
            // Disposing the server stops it, so the request that the command triggers cannot reach
            // it.
            await s.Server.DisposeAsync();
            Assert.Contains("toast: An error occurred.", s.Do(command));
            // The failure path must also take down the loading spinner.
            Assert.DoesNotContain("#progressBar", s.Shown);
        }

        [Fact]
        public async Task AddsItemsWithOptionsAndChangesAmountsInStepWithTheCloudCart()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // The deli's sandwich has a required bread, an optional side and paid extras.
            s.Do("tap storesCard", "tap deliButton");
            Assert.StartsWith("== DeliMenuViewActivityV2 ==", s.Shown);
            // relative_deliItem:1 is the sandwich and relative_deliItem:0 the plate, as the popup
            // names asserted here and below show.
            s.Do("tap relative_deliItem:1");
            Assert.Contains("#popupName \"Cuban Sandwich\"", s.Do("tap addButton"));
            s.Do("tap AddToCartBtn");
            Assert.StartsWith("== ProcessExtrasActivity ==", s.Shown);
            Assert.Contains("#extrasTitle \"Bread\"", s.Shown);
            Assert.Contains("#extrasTitle \"Side\"", s.Do("row extrasOptionsLayout 0"));
            Assert.Contains("#extrasTitle \"Extras\"", s.Do("tap extrasNextButton"));
            // Picks the first paid extra, moves on, and types an instruction that later shows
            // after the bread's name in the cart.
            s.Do("row extrasRecycler 0", "tap extrasNextButton", "type extrasInstructionsText no pickles");
            Assert.Contains("toast: Item added.", s.Do("tap extrasNextButton"));

            // The plate has no options: two of them go straight into the cart.
            s.Do("back", "back", "tap relative_deliItem:0", "tap addButton");
            s.Do("tap PlusBtn");
            Assert.Contains("toast: Item added.", s.Do("tap AddToCartBtn"));

            s.Do("tap cartButton");
            Assert.Contains("#nameLbl \"Pan de agua, no pickles\"", s.Shown);
            Assert.Contains("#nameLbl \"Extra cheese\"", s.Shown);
            // Worked total: the two taps below show that a sandwich with its extra costs 34.46 −
            // 25.72 = $8.74 and a plate costs 34.46 − 25.97 = $8.49, so the starting cart is 8.74
            // + 2 × 8.49 = $25.72.
            Assert.Contains("#cartTotalLabel \"$25.72\"", s.Shown);

            // One more sandwich (with its extra), one plate less.
            Assert.Contains("#cartTotalLabel \"$34.46\"", s.Do("tap plusButton:0"));
            Assert.Contains("#cartTotalLabel \"$25.97\"", s.Do("tap minusButton:1"));

            // Loads the server's copy of the cart into Helper.globalCloudCart, which proves the
            // plus and minus taps reached the server and were not only applied on screen.
            await DataServices.GetCloudCart();
            Assert.Equal(2, Helper.globalCloudCart.Single(c => c.MenuItemId == "i-113").Amount);
            Assert.Equal(1, Helper.globalCloudCart.Single(c => c.MenuItemId == "i-114").Amount);

            // Another phone of Ana's, with no cart of its own, is offered the cloud cart.
            Helper.globalCartItemsList.Clear();
            // A separate data directory keeps the second phone's stored state apart from the first
            // phone's.
            var other = Phone.Start(Phone.LoadApp(), s.Server.ApiUrl, Path.Combine(s.DataDirectory, "other"));
            other.Execute("type userName ana@example.com");
            other.Execute("type password ana-pass-1");
            Assert.Contains("\"You have a saved cart from Mercado Central. Load it here, or discard it?\"", other.Execute("tap signInButton"));
            // Loading the cloud cart gives 2 sandwiches + 1 plate = 3 items.
            Assert.Contains("#cartAmount \"3\"", other.Execute("pick 1"));
        }

        [Fact]
        public async Task ChangingTheStoreClearsTheCartHereAndOnTheServer()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            EnterStore(s);
            // One $4.29 item is enough for a cloud cart to exist.
            QuickAdd(s, 6);
            await DataServices.GetCloudCart();
            Assert.True(Helper.HasCloudCart);

            // The store screen must be showing so that back below returns to the store list.
            s.WaitForStoreScreen();
            // Row 1 is a different store from the one the cart was filled in, which raises the
            // clear-cart question.
            s.Do("back", "row 1", "tap enterButton");
            Assert.Contains("\"Your cart has items from Mercado Central. Clear the cart to enter this store?\"", s.Shown);
            // Option 1 confirms the clear.
            s.Do("pick 1");

            Assert.Empty(Helper.globalCartItemsList);
            Assert.DoesNotContain("#cartAmount", s.Shown);
            await DataServices.GetCloudCart();
            Assert.False(Helper.HasCloudCart);

            // With the server down, the clear for the next store change fails: an error shows and
            // the spinner stops.
            s.WaitForStoreScreen();
            // The cart is filled again in the second store, so going back to row 0 asks to clear
            // it once more.
            QuickAdd(s, 0);
            s.Do("back", "row 0", "tap enterButton");
            // Confirming now needs the server, which is stopped.
            await ErrorShowsWithTheServerDown(s, "pick 1");
        }

        [Fact]
        public async Task APerEachItemIsAddedByThePoundAndTheNextItemAtItsOwnPrice()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            // Closes a popup, then chooses the second store in the list for pickup.
            s.Do("tap storesCard", "tap StoreClose", "row StoresLayout 1", "tap pickupButton");
            s.WaitForStoreScreen();
            // The trailing \n in the typed text submits the search.
            s.Do("type searchBar plantain\\n");

            // The plantains' pound button shows even after the chips' sheet has hidden it.
            s.Do("tap addToCartBtn:1", "tap popupCloseBtn");
            // Button 1 is the chips and button 0 the plantains; the chips' sheet is opened and
            // closed first so that any state it leaves behind is tested against the pound button.
            Assert.Contains("#poundBtn", s.Do("tap addToCartBtn:0"));
            Assert.Contains("#popupPrice \"$1.49/LB\"", s.Do("tap poundBtn"));
            Assert.Contains("toast: Item added.", s.Do("tap AddToCartBtn"));
            // Only the plantains are in the cart at this point, so Single finds them.
            Assert.Equal("LB", Helper.globalCartItemsList.Single().WeightDescriptor);

            // The next sheet opens per unit, and the chips go in at their own price.
            s.Do("tap addToCartBtn:1", "tap AddToCartBtn");
            // The chips are added without choosing pounds; if the plantains went in as one pound,
            // the chips make up 3.78 − 1.49 = $2.29.
            Assert.Contains("#cartTotalLabel \"$3.78\"", s.Do("tap cartButton"));
        }

        [Fact]
        public async Task APoundItemStepsByAPoundHereAndInTheCloudCart()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            EnterStore(s);
            // The banana goes in at its default amount, and the cart is then opened on it.
            s.Do("type searchBar banana\\n", "tap addToCartBtn:0", "tap AddToCartBtn", "tap cartButton");
            // One plus tap takes the amount from 0.5 to 1.5, a step of one pound; the wait command
            // runs before the screen is read.
            Assert.Contains("#amountLbl \"1.5\"", s.Do("tap plusButton:0", "wait"));

            await DataServices.GetCloudCart();
            // The server's amount must equal the screen's, as the decimal 1.5.
            Assert.Equal(1.5m, Helper.globalCloudCart.Single(c => c.MenuItemId == "i-101").Amount);
        }

        [Fact]
        public async Task CheckoutBelowTheMinimumIsRefused()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            EnterStore(s);
            // One item at $4.29.
            QuickAdd(s, 6);

            Checkout(s);

            // Worked minimum: 4.29 + 5.71 = $10.00 for pickup.
            Assert.Contains("toast: Add $5.71 more to reach the pickup minimum.", s.Shown);
            // After the refusal the user is back on the store screen.
            Assert.StartsWith("== DynamicDepartmentsActivity ==", s.Shown);
        }

        [Fact]
        public async Task CheckoutOfAgeRestrictedItemsIsRefusedTheDayBeforeThe18thBirthday()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            // One day after the date 18 years ago, so the 18th birthday is still a day away; the
            // invariant culture keeps the month-first order and the slashes whatever the machine's
            // locale.
            var birthDate = DateTime.Today.AddYears(-18).AddDays(1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            // The birth date is saved on the profile before shopping.
            s.Do("tap btnMenu", "tap editProfile", "type birthDate " + birthDate, "tap saveProfileButton", "tap homeButton");
            EnterStore(s);
            // Button 10 is the lager, the age-restricted item.
            QuickAdd(s, 10);

            Checkout(s);

            Assert.Contains("toast: Your birth date is " + birthDate + ": at 18 years old you cannot buy age-restricted items.", s.Shown);
            Assert.StartsWith("== DynamicDepartmentsActivity ==", s.Shown);
        }

        [Fact]
        public async Task CheckoutGoesThroughSubstitutesATimeAndASavedCardToTheOverview()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            EnterStore(s);
            QuickAdd(s, 6);
            // 4.29 + 10.99 gives the $15.28 checked below.
            QuickAdd(s, 10);

            Assert.Contains("#cartTotalLabel \"$15.28\"", s.Do("tap cartButton"));
            Checkout(s);
            // The lager is offered for a substitute choice.
            Assert.StartsWith("== SubstitutesActivity ==", s.Shown);
            Assert.Contains("#titleText \"Old Harbor Craft Lager\"", s.Shown);

            // substitutesBtn moves on to the service time picker.
            Assert.StartsWith("== ServiceTimeActivityV2 ==", s.Do("tap substitutesBtn"));
            s.Do("row serviceHoursRecycler 0", "tap serviceContinueButton");
            Assert.StartsWith("== PaymentMethodsActivity ==", s.Shown);
            // The saved card's last four digits show among the payment methods.
            Assert.Contains("4242", s.Shown);

            // The lager carries state and municipal tax: 10.99 x (0.105 + 0.01).
            s.Do("row cardContainers 0");
            Assert.StartsWith("== OverviewActivity ==", s.Shown);
            Assert.Contains("#overviewPayment \"Visa 4242\"", s.Shown);
            Assert.Contains("#overviewSubtotal \"Subtotal: $15.28\"", s.Shown);
            // 10.99 × 0.115 = 1.26385, shown as $1.26; the $4.29 item adds no tax.
            Assert.Contains("#overviewTax \"Tax: $1.26\"", s.Shown);
            // 15.28 + 1.26 = $16.54.
            Assert.Contains("#overviewTotal \"Total: $16.54\"", s.Shown);

            s.Do("tap overviewPlaceOrderButton");
            Assert.StartsWith("== StartActivity ==", s.Shown);
            // The confirmation code is read from Helper.SubmittedOrder, which placing the order
            // fills in.
            Assert.Contains("toast: Your order " + Helper.SubmittedOrder.ConfirmationCode + " was placed.", s.Shown);
            Assert.Equal(1.26m, Helper.SubmittedOrder.TaxTotal);
            Assert.Contains("#orderTotalLabel \"$16.54\"", s.Shown);
            // Placing the order empties the local cart.
            Assert.Empty(Helper.globalCartItemsList);
        }

        [Fact]
        public async Task OutOfStockItemsAreTakenOutBeforeTheOverview()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            EnterStore(s);
            // Three items at $4.29.
            QuickAdd(s, 6, 2);

            // A scan in the store puts the sliced bread, which is out of stock, into the cart.
            s.Do("tap syvatorButton", "tap scanButton", "scan 0072250037129", "tap snackbar_action", "back");
            Checkout(s);
            s.Do("tap substitutesBtn", "row serviceHoursRecycler 0", "tap serviceContinueButton", "row cardContainers 0");
            // Choosing the card leads to OutsActivity, not the overview, while an out-of-stock
            // item is in the cart.
            Assert.StartsWith("== OutsActivity ==", s.Shown);
            Assert.Contains("#outsMessage \"1 of your items are out of stock.\"", s.Shown);
            Assert.Contains("#productTitle_lbl \"Sliced Bread\"", s.Shown);

            // Option 0 confirms the removal.
            s.Do("tap remove_img", "pick 0");
            Assert.Contains("#outsMessage \"0 of your items are out of stock.\"", s.Shown);
            Assert.DoesNotContain("Sliced Bread", s.Shown);

            s.Do("tap outsContinueButton");
            Assert.StartsWith("== OverviewActivity ==", s.Shown);
            // With the bread gone, 3 × 4.29 = $12.87.
            Assert.Contains("#overviewTotal \"Total: $12.87\"", s.Shown);
        }

        [Fact]
        public async Task AddsACardWithAValidNumberAndRefusesAnInvalidOne()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            s.Do("tap btnMenu", "tap profpayment", "tap addCardButton");

            // The number fails the Luhn check digit, while the other fields are well formed.
            s.Do("type editText_name_on_card Ana Rivera", "type editText_card_number 4111111111111112", "type editText_cvv 123", "type editText_zipcode 00907");
            // button_scan_card submits the form on this screen.
            Assert.Contains("toast: The card number is invalid.", s.Do("tap button_scan_card"));
            Assert.StartsWith("== AddPaymentMethodActivity ==", s.Shown);

            // The card reader fills number, expiry and code.
            s.Do("tap button_my_location", "card 5555555555554444 10/29 321");
            Assert.Contains("#editText_card_number [5555555555554444]", s.Shown);
            s.Do("tap button_scan_card");
            Assert.StartsWith("== PaymentMethodsActivity ==", s.Shown);
            Assert.Contains("toast: Card added.", s.Shown);
            Assert.Contains("4444\"", s.Shown);
            // The two-digit year 29 shows as 2029.
            Assert.Contains("\"Exp. 10/2029\"", s.Shown);
        }

        [Fact]
        public async Task ACardInItsExpiryMonthStillPaysForAnOrder()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            // The current month and two-digit year, so the card is in its expiry month today.
            var expiry = DateTime.Today.ToString("MM/yy", CultureInfo.InvariantCulture);
            s.Do("tap btnMenu", "tap profpayment", "tap addCardButton", "type editText_name_on_card Ana Rivera", "type editText_zipcode 00907");
            Assert.Contains("toast: Card added.", s.Do("tap button_my_location", "card 5555555555554444 " + expiry + " 321", "tap button_scan_card"));

            // The app is restarted before the order's payment is changed.
            s.Restart();
            // The first order's payment is changed to the card at index 1.
            s.Do("tap profileCard", "tap orderContainer:0", "tap changePayment", "tap cardContainer:1");
            Assert.Contains("toast: Order reassigned.", s.Shown);
        }

        [Fact]
        public async Task AddsADeliveryLocationAndSeesItsDeliveryCost()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            // The coordinates typed into the place search resolve to the address asserted below.
            s.Do("tap assistanceCard", "tap addLocationButton", "type placeSearchText 18.452, -66.068", "tap placeSearchButton");
            Assert.Contains("#placeNameLbl \"Calle Loiza, San Juan\"", s.Shown);
            s.Do("tap placeSelectButton", "type location_name_value Office", "tap AddLocationSaveButton");
            Assert.StartsWith("== LocationsActivity ==", s.Shown);
            Assert.Contains("#nameLbl \"Office\"", s.Shown);

            // Delivery to the new location from the store that covers it.
            s.Do("tap mainContainer:1", "row 0", "tap enterButton");
            // Three of the first item in the store that covers it.
            QuickAdd(s, 0, 2);
            Checkout(s);
            s.Do("tap substitutesBtn");

            await DataServices.GetUserLocations(true, "l1");
            // The fee comes from the server's location list instead of being fixed in the test,
            // and is formatted as the screen formats it.
            var cost = (decimal)Helper.globalUserLocationList.Single(l => l.Name == "Office").DeliveryCost;
            Assert.Contains("#costLabel \"¤" + cost.ToString("0.00") + "\"", s.Shown);

            s.Do("row serviceHoursRecycler 0", "tap serviceContinueButton", "row cardContainers 0");
            Assert.Contains("#overviewService \"Delivery: Office, Calle Loiza, San Juan\"", s.Shown);
            Assert.Contains("#overviewDelivery \"Delivery fee: $" + cost.ToString("0.00") + "\"", s.Shown);
            // 26.97 is the goods total before the delivery fee.
            Assert.Contains("#overviewTotal \"Total: $" + (26.97m + cost).ToString("0.00") + "\"", s.Shown);
        }

        [Fact]
        public async Task EnteringAStoreForDeliveryWithTheServerDownShowsAnError()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            // Chooses the first saved location and the first store for it, so only the enter tap
            // needs the server.
            s.Do("tap assistanceCard", "tap mainContainer:0", "row 0");
            await ErrorShowsWithTheServerDown(s, "tap enterButton");
        }

        [Fact]
        public async Task ChecksDeliveryCoverageForAnAddress()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            // These coordinates fall in the covered area named San Juan metro.
            s.Do("tap pickupCard", "tap chooseLocationButtons", "type placeSearchText 18.452, -66.068", "tap placeSearchButton", "tap placeSelectButton");
            Assert.StartsWith("== DeliveryCoverageActivity ==", s.Shown);
            Assert.Contains("#statusLabel \"We deliver to this location.\"", s.Shown);
            Assert.Contains("#Text \"San Juan metro\"", s.Shown);

            // These coordinates fall outside any covered area.
            s.Do("tap chooseLocationButtons", "type placeSearchText 18.201, -67.139", "tap placeSearchButton", "tap placeSelectButton");
            Assert.Contains("#statusLabel \"We do not deliver to this location.\"", s.Shown);
        }
    }
}
