/*
 * Exercises store choice, browsing by tags and departments, name search with paging, favourites,
 * the deli menu and barcode scans, each test in a fresh PhoneSession signed in as the same seeded
 * user. EnterStore moves from the shown store list into a store's department screen and waits out
 * its loader. Scan opens whichever scanner the current screen offers and reads a code. Rows pulls
 * a list's row count out of the screen text. Scans made outside a store are checked against the
 * cart held in the app's static Helper state, which the test can read directly.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CaldeTo.Core.Helpers;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// Stores, store browsing, search and scanning, from the start on the host with the server
    /// stand-in.
    /// </summary>
    [Collection("Backend")]
    public class StoresTests
    {
        /// <summary>
        /// Enters the store at the given row of the shown store list for pickup.
        /// </summary>
        static void EnterStore(PhoneSession s, int row)
        {
            // Picks the store row, then the pickup option, which must open the tags screen.
            s.Do("row StoresLayout " + row, "tap pickupButton");
            Assert.StartsWith("== DynamicDepartmentsActivity ==", s.Shown);
            // The wait comes last so that a Back sent by the caller is not ignored while the
            // loading indicator still runs.
            s.WaitForStoreScreen();
        }

        /// <summary>
        /// Opens the product scanner of the current screen (its button opens the scan panel, which
        /// stays open) and reads a code.
        /// </summary>
        static string Scan(PhoneSession s, string code)
        {
            // A screen without the scan button first opens the panel through syvatorButton;
            // because the panel stays open, a later Scan on the same screen skips this tap.
            if (!s.Shown.Contains("#scanButton"))
            {
                s.Do("tap syvatorButton");
            }
            return s.Do("tap scanButton", "scan " + code);
        }

        static int Rows(string shown, string list)
        {
            // Reads N from "#list (N rows)"; if the list is not on the screen the group is empty
            // and int.Parse throws, failing the test.
            return int.Parse(Regex.Match(shown, "#" + list + " \\(([0-9]+) rows\\)").Groups[1].Value);
        }

        [Fact]
        public async Task PicksAStoreByTagAndBrowsesADepartment()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // The favourite store's details: today's hours and its services.
            s.Do("tap storesCard");
            Assert.Contains("#selectedstoreTitle \"Mercado Central\"", s.Shown);
            // The regex accepts any open and close times, so the check holds whatever today's
            // hours are.
            Assert.Matches("#selectedstoreTime \"Open today [0-9:]+ AM - [0-9:]+ PM\"", s.Shown);
            Assert.Contains("#serviceDescription \"ATM\"", s.Shown);

            // A search becomes a tag that filters the list; a tap on the tag drops it.
            s.Do("tap StoreClose", "type inputSearch valle\\n");
            // After the store panel is closed, the typed text ends in \n, which submits the
            // search; the term then shows as an upper-case tag and leaves one store in the list.
            Assert.Contains("#Text \"VALLE\"", s.Shown);
            Assert.Equal(1, Rows(s.Shown, "StoresLayout"));
            Assert.Contains("#nameLbll \"Supermercado Del Valle\"", s.Shown);
            s.Do("tap Text");
            // Tapping the tag removes it and brings back both stores.
            Assert.Equal(2, Rows(s.Shown, "StoresLayout"));
            // Typing without submitting shows the search history instead of filtering.
            Assert.Contains("#searchHistoryLayout", s.Do("type inputSearch va"));

            s.Do("back");
            // Back first closes the history so that row 0 of the store list can be tapped.
            EnterStore(s, 0);
            Assert.Contains("#departmentsListItem_tag_Tv \"All Items\"", s.Shown);
            // Row 1 of the tags opens the departments screen, whose sections are checked next.
            Assert.Contains("#sectionLbl \"Produce\"", s.Do("row recyclerViewTags 1"));
            Assert.StartsWith("== DepartmentsActivity ==", s.Shown);
            Assert.Contains("#sectionLbl \"Dairy\"", s.Shown);

            // A department lists its own items only.
            s.Do("tap sectionLbl:1");
            // "sectionLbl:1" taps the second view with that id, which opens the item list.
            Assert.StartsWith("== MenuActivity ==", s.Shown);
            // Three rows, one of them the cheese, show that the department lists only its own
            // items.
            Assert.Equal(3, Rows(s.Shown, "ItemList"));
            Assert.Contains("\"Cheddar Cheese 8 oz block\"", s.Shown);
            s.Do("back");

            // Healthy choices: the produce department's sections, then one section's items.
            s.Do("back", "row recyclerViewTags 5");
            // The two backs return from the item list to the tags screen, and row 5 opens healthy
            // choices.
            Assert.StartsWith("== HealthyDepartmentsActivity ==", s.Shown);
            s.Do("tap txtTag:0");
            Assert.StartsWith("== SectionsActivity ==", s.Shown);
            Assert.Contains("#w_category_tag_label \"Vegetables\"", s.Shown);
            s.Do("tap w_category_tag_label:1");
            Assert.StartsWith("== MenuActivity ==", s.Shown);
            Assert.Contains("\"Romaine Lettuce 3 hearts\"", s.Shown);
            // Bananas are absent, so the list holds only the items of the chosen section.
            Assert.DoesNotContain("Bananas", s.Shown);
        }

        [Fact]
        public async Task SearchesByNameWithASuggestionAndPages()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            s.Do("tap storesCard", "tap StoreClose");
            EnterStore(s, 1);

            // The search bar offers a name suggestion for the partial text.
            s.Do("type searchBar goy\\n");
            Assert.StartsWith("== MenuActivity ==", s.Shown);
            Assert.Contains("#android:text1 \"Goya\"", s.Shown);

            s.Do("row itemSearch 0");
            // Picking the suggestion shows the first page of 26 rows, without the olives.
            Assert.Equal(26, Rows(s.Shown, "ItemList"));
            Assert.DoesNotContain("Green Olives", s.Shown);

            // The large offset scrolls to the bottom, which loads the next page and brings the
            // list to 30 rows.
            s.Do("scroll ItemsScroller 100000");
            Assert.Equal(30, Rows(s.Shown, "ItemList"));
            Assert.Contains("\"Green Olives 7 oz jar\"", s.Shown);
        }

        [Fact]
        public async Task OpensAnItemAndMarksItFavourite()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            s.Do("tap storesCard", "tap StoreClose");
            EnterStore(s, 0);

            s.Do("type searchBar almond\\n", "tap itemContainer:0");
            Assert.StartsWith("== MenuItemActivity ==", s.Shown);
            Assert.Contains("#NameLbl \"Almond Milk half gallon\"", s.Shown);
            // Tapping the picture opens it on its own screen.
            Assert.StartsWith("== MenuItemImageActivity ==", s.Do("tap itemImage"));

            s.Do("back", "tap addButton", "tap favButton", "wait");
            // Three backs lead from the item to the store's tags screen, as the next check
            // confirms.
            s.Do("back", "back", "back");
            Assert.StartsWith("== DynamicDepartmentsActivity ==", s.Shown);
            // The tag at row 4 now lists the item just marked, next to the milk already there.
            s.Do("row recyclerViewTags 4");
            Assert.StartsWith("== MenuActivity ==", s.Shown);
            Assert.Contains("\"Whole Milk 1 gallon\"", s.Shown);
            Assert.Contains("\"Almond Milk half gallon\"", s.Shown);
        }

        [Fact]
        public async Task SetsTheFavouriteStore()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            s.Do("tap storesCard", "tap changeStoreLbl");
            Assert.StartsWith("== FavoriteStorePickerActivity ==", s.Shown);
            s.Do("row StoresLayout 1");
            Assert.StartsWith("== StoresActivity ==", s.Shown);
            // The picker returns to the stores screen with a toast and the chosen store as the
            // selected one.
            Assert.Contains("toast: Store added successfully.", s.Shown);
            Assert.Contains("#selectedstoreTitle \"Supermercado Del Valle\"", s.Shown);

            // The server keeps it: after signing in again the home screen shows it.
            s.Do("wait", "tap homeButton", "tap btnMenu", "tap profsignout", "pick 0");
            s.SignIn("ana@example.com", "ana-pass-1");
            // The home screen shows the chosen store after a new sign-in.
            Assert.Contains("#storeName \"Supermercado Del Valle\"", s.Shown);
        }

        [Fact]
        public async Task ShowsTheDeliMenuAndADeliItem()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            s.Do("tap storesCard", "tap deliButton");
            Assert.StartsWith("== DeliMenuViewActivityV2 ==", s.Shown);
            Assert.Contains("#DeliItemNameText \"Plates\"", s.Shown);
            Assert.Contains("#DeliItemNameText \"Sandwiches\"", s.Shown);

            // Taps the second deli entry, which opens that item with its price.
            s.Do("tap relative_deliItem:1");
            Assert.StartsWith("== DeliMenuItemActivity ==", s.Shown);
            Assert.Contains("#DeliFoodItemNameText \"Deli Cuban Sandwich\"", s.Shown);
            Assert.Contains("#DeliFoodItemPriceText \"$7.99\"", s.Shown);
            // Adding opens a popup that shows the item's shorter name.
            Assert.Contains("#popupName \"Cuban Sandwich\"", s.Do("tap addButton"));
        }

        [Fact]
        public async Task ScansAUpcInAStore()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            // Several matches offer the search results.
            s.Do("tap storesCard", "tap StoreClose");
            EnterStore(s, 1);
            // A code found in several items of the store gives the plural message.
            Assert.Contains("\"Items found in this store.\"", Scan(s, "0041331020022"));
            // The snackbar action opens the search results, titled with the scanned code.
            s.Do("tap snackbar_action");
            Assert.StartsWith("== ProductSearchActivity ==", s.Shown);
            Assert.Contains("#searchedCodeLbl \"0041331020022\"", s.Shown);
            Assert.Contains("\"Black Beans 15.5 oz can, 4 pack\"", s.Shown);

            // One match offers adding it, which opens the item.
            s.Do("back", "back");
            // Two backs leave the store for the store list; the store at row 0 has one match for
            // the milk code.
            EnterStore(s, 0);
            Assert.Contains("\"Item found in this store.\"", Scan(s, "0070852993002"));
            s.Do("tap snackbar_action");
            Assert.StartsWith("== MenuItemActivity ==", s.Shown);
            Assert.Contains("#NameLbl \"Whole Milk 1 gallon\"", s.Shown);
            // The item opened from a scan shows the cart button.
            Assert.Contains("#cartButton", s.Shown);
        }

        [Fact]
        public async Task ScansAUpcAcrossStores()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");
            s.Do("tap storesCard", "tap StoreClose");
            EnterStore(s, 0);
            // Adds the first listed item to the cart, confirms in the dialog and goes back, so the
            // cart holds items from the first store.
            s.Do("tap addToCartBtn:0", "tap AddToCartBtn", "back");
            Assert.StartsWith("== StoresActivity ==", s.Shown);

            // Milk is in both stores: the other store than the cart's asks to clear the cart,
            // then opens its item.
            Scan(s, "0070852993002");
            // Scanning from the stores screen asks which store to open the item in.
            Assert.Contains("title: \"Choose a store\"", s.Shown);
            Assert.Contains("item 1: \"Supermercado Del Valle\"", s.Shown);
            s.Do("pick 1");
            Assert.Contains("\"Your cart has items from Mercado Central. Clear the cart to enter this store?\"", s.Shown);
            Assert.Contains("item 1: \"Clear cart and enter\"", s.Shown);
            // The second entry clears the cart and opens the item with the second store's title
            // and price.
            s.Do("pick 1");
            Assert.StartsWith("== MenuItemActivity ==", s.Shown);
            Assert.Contains("#barTitle \"Del Valle\"", s.Shown);
            Assert.Contains("#priceLbl \"$4.19\"", s.Shown);
            // The app runs in the test process, so its static cart list can be read directly, and
            // it must be empty after the clear.
            Assert.Empty(Helper.globalCartItemsList);

            // Coffee beans are in one store: the store finder offers it.
            s.Do("back");
            // Back leaves the item screen; a code carried by a single store opens the store
            // finder.
            Scan(s, "0074865000123");
            Assert.Contains("#store_finder_franchise \"Mercado Central\"", s.Shown);
            // Tapping the found store enters it and shows the scanned item there.
            s.Do("tap store_found_container");
            Assert.StartsWith("== DynamicDepartmentsActivity ==", s.Shown);
            Assert.Contains("\"Coffee Beans 12 oz\"", s.Shown);
        }

        [Fact]
        public async Task AScanWithNoMatchShowsTheNotFoundMessage()
        {
            await using var s = await PhoneSession.StartAsync("ana@example.com", "ana-pass-1");

            s.Do("tap profileCard");
            // From the profile screen the scan searches every store, and no match opens the
            // dialog.
            Scan(s, "0000000000000");
            Assert.Contains("title: \"Product not found\"", s.Shown);
            Assert.Contains("message: \"No store carries this product.\"", s.Shown);
            // The loading stops with the message, so Back is not blocked.
            Assert.DoesNotContain("#progressBar", s.Do("button OK"));

            s.Do("tap homeButton", "tap storesCard", "tap StoreClose");
            EnterStore(s, 0);
            // Inside a store the same code gives a dialog with a different title.
            Scan(s, "0000000000000");
            Assert.Contains("title: \"Product not found in store\"", s.Shown);
        }
    }
}
