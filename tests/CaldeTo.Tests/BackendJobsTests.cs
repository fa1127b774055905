/*
 * Calls DataServices methods, or sends requests straight through FenvolixService, against a fresh
 * Backend signed in as a given user. Each test checks both the returned values and the static
 * Helper lists or objects these calls fill. Known ids and unknown ids are tried side by side. An
 * unknown store, order, card, user code or coupon gives an empty, null, false or error result
 * rather than an exception. The Backend collection runs these tests one at a time because Helper
 * state is shared.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// The library calls that no test on the host reaches, each through the DataServices method (or
    /// the request) the app uses: what DataServices returns and the Helper lists it keeps.
    /// </summary>
    [Collection("Backend")]
    public class BackendJobsTests
    {
        [Fact]
        public async Task StoreDeliveryCoverageIsListedAndAnUnknownStoreGivesNone()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                // Store b1 has a single coverage area with four points.
                Assert.Equal(4, (await DataServices.GetDeliveryCoverage("b1")).Single().Points.Count);
                // An unknown store gives an empty list, not null.
                Assert.Empty(await DataServices.GetDeliveryCoverage("b9"));
            }
        }

        [Fact]
        public async Task OrderTransactionsAreReadAndStatusChangesReportTheServersAnswer()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                // Order o-1 has one transaction of 25.32.
                Assert.Equal(25.32m, (await DataServices.GetTransactionDetails("o-1")).Single().Amount);
                Assert.Empty(await DataServices.GetTransactionDetails("o-9"));

                // GetOrder then reads the cancelled status back from the server, showing that the
                // change was stored.
                Assert.True(await DataServices.UpdateOrder("o-3", new ApprovalObject { OrderId = "o-3", Status = OrderStatus.UserCancelled, CardId = "card-1" }));
                Assert.Equal(OrderStatus.UserCancelled, (await DataServices.GetOrder("o-3")).Status);
                // The same change on o-1 is refused, and UpdateOrder reports the refusal as false.
                Assert.False(await DataServices.UpdateOrder("o-1", new ApprovalObject { OrderId = "o-1", Status = OrderStatus.UserCancelled }));
            }
        }

        [Fact]
        public async Task CardsAreVerifiedAndOnlyAListedCardIsRemoved()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                // LoadUserCards fills Helper.globalPaymentMethodList, which the card-9 check and
                // the final check depend on.
                Assert.True(await DataServices.LoadUserCards());
                // A verification with 5 is refused with a message, while the one with 0.37 below
                // succeeds.
                var refused = await DataServices.TryVerifyPaymentMethod(5m, "card-1");
                Assert.False(refused.IsSuccess);
                Assert.False(string.IsNullOrEmpty(refused.Message));
                Assert.True((await DataServices.TryVerifyPaymentMethod(0.37m, "card-1")).IsSuccess);

                // The request count is taken first to show that removing card-9, which is not in
                // the loaded list, fails without sending any request.
                var sent = backend.Server.Requests.Count;
                Assert.False(await DataServices.DeactivateCustomerCard("card-9"));
                Assert.Equal(sent, backend.Server.Requests.Count);
                Assert.True(await DataServices.DeactivateCustomerCard("card-1"));
                // Removing card-1 also drops it from the shared list, leaving it empty.
                Assert.Empty(Helper.globalPaymentMethodList);
            }
        }

        [Fact]
        public async Task LocationsAreEditedAndDeleted()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                Assert.True(await DataServices.GetUserLocations());
                // Single also checks that this user has exactly one stored location.
                var home = Helper.globalUserLocationList.Single();
                home.Name = "House";
                // The edit goes straight through SendAsync, and the server's answer carries the
                // new name.
                var edited = await backend.Service.SendAsync<EditUserLocationRequest, UserLocation>(new EditUserLocationRequest(home));
                Assert.Equal("House", edited.DeserializedResponse.Data.Name);

                // DeleteLocation also removes the entry from the shared list, and reloading
                // afterwards shows the server no longer has it either.
                Assert.True(await DataServices.DeleteLocation(home.Id));
                Assert.Empty(Helper.globalUserLocationList);
                Assert.True(await DataServices.GetUserLocations());
                Assert.Empty(Helper.globalUserLocationList);
            }
        }

        [Fact]
        public async Task FriendsAreFoundByCodeAndRemoved()
        {
            await using (var backend = await Backend.StartAsync("luis@example.com", "luis-pass-1"))
            {
                // FindUser looks a user up by code; an unknown code returns null.
                Assert.Equal("Marta", (await DataServices.FindUser("73105524")).FirstName);
                Assert.Null(await DataServices.FindUser("00000000"));

                // The shared list is reset first, so Single counts only what GetFriendsList loads
                // in this test.
                Helper.globalFriendsList = new ObservableCollection<Friend>();
                await DataServices.GetFriendsList();
                var marta = Helper.globalFriendsList.Single();
                Assert.True((await DataServices.RemoveFriend(marta.Id)).IsSuccess);
                // Removing the same friend a second time is refused.
                Assert.False((await DataServices.RemoveFriend(marta.Id)).IsSuccess);
                await DataServices.GetFriendsList();
                Assert.Empty(Helper.globalFriendsList);
            }
        }

        [Fact]
        public async Task CouponIsReadWithItsTerms()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                // save5 requires an order of at least 25.
                var save5 = await backend.Service.SendAsync<GetCouponRequest, Coupon>(new GetCouponRequest("save5"));
                Assert.Equal(25m, save5.DeserializedResponse.Data.MinimumAmount);
                // An unknown code gives no data and a non-empty error.
                var unknown = await backend.Service.SendAsync<GetCouponRequest, Coupon>(new GetCouponRequest("NOPE"));
                Assert.Null(unknown.DeserializedResponse.Data);
                Assert.False(string.IsNullOrEmpty(unknown.DeserializedResponse.Error));
            }
        }

        [Fact]
        public async Task CatalogAnalyticsFillTheSharedFiguresOrGiveTheRefusal()
        {
            await using (var backend = await Backend.StartAsync("admin@example.com", "admin-pass-1"))
            {
                // MoMObject is reset so that the totals checked come only from this call.
                Helper.MoMObject = new MoMObject();
                // For the admin account the call returns null and writes its figures into
                // Helper.MoMObject, where b1 shows one unavailable product.
                Assert.Null(await DataServices.GetCatalogAnalytics("b1"));
                Assert.Equal(1, Helper.MoMObject.TotalUnavailableProducts);
                Assert.True(Helper.MoMObject.TotalVisibleProducts > 0);

                // Signing in again on the same service switches to ana, who has no staff role, so
                // the call now returns the server's refusal text.
                await backend.SignInAsync("ana@example.com", "ana-pass-1");
                Assert.Equal("This account has no staff role.", await DataServices.GetCatalogAnalytics("b1"));
            }
        }
    }
}
