using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Xunit;

namespace CaldeTo.Tests
{
    /// <summary>
    /// One test per group of library jobs, each through the DataServices method (or the request)
    /// the app uses, against data the stand-in seeded or the test sent.
    /// </summary>
    [Collection("Backend")]
    public class BackendJobsTests
    {
        [Fact]
        public async Task StoresAndMenuLoadFromTheServer()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                await DataServices.LoadFastBusinesses();
                Assert.Equal(new[] { "b1", "b2" }, Helper.globalBusinessList.Select(b => b.Id));
                Assert.True(Helper.globalBusinessList[0].Locations[0].DistanceInMiles < 1);
                Assert.False(Helper.globalBusinessList[1].Locations[0].IsDeliveryAvailable);

                Helper.LastSelectedBusiness = Helper.globalBusinessList[0];
                Assert.True(await DataServices.LoadBusinessDynamicDepartments("b1"));
                Assert.Equal(13, Helper.LastSelectedBusiness.ActiveMenu.Items.Count);
                Assert.True(Helper.LastSelectedBusiness.ActiveMenu.Items.Single(i => i.Id == "i-106").IsFavorite);
                Assert.True(Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment01);

                var dairy = await DataServices.LoadDepartmentSections("b1", "d-dairy");
                Assert.Equal(new[] { "Whole Milk", "Almond Milk", "Cheddar Cheese" }, dairy.Select(i => i.Name));
                var related = await DataServices.RelatedItems("b1", "i-101");
                Assert.Equal(new[] { "i-102", "i-103" }, related.Select(i => i.Id));

                Assert.True(await DataServices.LoadDeliMenu("b1"));
                var sandwich = Helper.LastSelectedBusiness.ActiveMenu.Items.Single(i => i.Id == "i-113");
                Assert.Equal(2, sandwich.AddOns[0].Items.Count);
                Assert.Equal("Pan de agua", sandwich.Requirements[0].Items[0].Name);

                Assert.Equal(4, (await DataServices.GetDeliveryCoverage("b1")).Single().Points.Count);
                Assert.Null(await DataServices.GetStore("b9"));
            }
        }

        [Fact]
        public async Task SearchFiltersTheStoreMenu()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                var timed = await DataServices.TimedSearchItems("b1", new MenuSearch { SearchString = "MILK", Sort = SortType.PriceAsc }, 10);
                Assert.Equal(new[] { "Almond Milk", "Whole Milk" }, timed.Items.Select(i => i.Name));

                var produce = await DataServices.SearchItems("b1", new MenuSearch { SearchType = SearchType.department, DepartmentId = "d-produce", EbtFilter = true }, 10);
                Assert.Equal(5, produce.Count);
                var favorites = await DataServices.SearchItems("b1", new MenuSearch { SearchType = SearchType.favorites }, 10);
                Assert.Equal("i-106", favorites.Single().Id);

                var scanned = await DataServices.BarcodeScan("0070852993002", "b2");
                Assert.Equal("i-204", scanned.Single().Id);
                var suggestions = await backend.Service.SendAsync<GetSearchSuggestionsRequest, FenvolixPageData<string>>(new GetSearchSuggestionsRequest("straw", "b1", new MenuSearch()));
                Assert.Equal(new[] { "Strawberries" }, suggestions.DeserializedResponse.Data.Results);

                Assert.Empty(await DataServices.BarcodeScan("0000000000", "b1"));
                Assert.Empty(await DataServices.SearchItems("b1", new MenuSearch { SearchString = "zucchini" }, 10));
            }
        }

        [Fact]
        public async Task CloudCartKeepsWhatTheAppSends()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                var service = backend.Service;
                await service.SendAsync(new AddCloudCartItemRequest("b1", "i-106", 1));
                await service.SendAsync(new AddCloudCartItemRequest("b1", "i-106", 1));
                await service.SendAsync(new AddCloudCartItemRequest("b1", "i-101", 1.5m));
                await service.SendAsync(new RemoveCloudCartItemRequest("i-101", false));

                Assert.True(await DataServices.GetCloudCart());
                Assert.True(Helper.HasCloudCart);
                Assert.Equal(2m, Helper.globalCloudCart.Single(i => i.MenuItemId == "i-106").Amount);
                Assert.Equal(1m, Helper.globalCloudCart.Single(i => i.MenuItemId == "i-101").Amount);

                var outOfStock = await service.SendAsync(new AddCloudCartItemRequest("b1", "i-109", 1));
                Assert.Equal("Sliced Bread is out of stock.", outOfStock.DeserializedResponse.Error);

                await service.SendAsync(new ClearCloudCartRequest());
                Assert.True(await DataServices.GetCloudCart());
                Assert.False(Helper.HasCloudCart);
                var notInCart = await service.SendAsync(new RemoveCloudCartItemRequest("i-106", true));
                Assert.Equal("That item is not in the cart.", notInCart.DeserializedResponse.Error);
            }
        }

        [Fact]
        public async Task OrdersAreListedReadChangedAndReordered()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                Helper.globalOrdersList = new ObservableCollection<Order>();
                await DataServices.FetchOrders();
                Assert.Equal(new[] { "o-3", "o-5", "o-1" }, Helper.globalOrdersList.Select(o => o.Id));

                var order = await DataServices.GetOrder("o-1");
                Assert.Equal(6, order.Items.Count);
                Assert.Equal(25.32m, (await DataServices.GetTransactionDetails("o-1")).Single().Amount);
                var check = await DataServices.GetOrderCheck("o-1");
                Assert.True(check.AllowEbt);
                Assert.False(check.CheckId);

                var reorder = await backend.Service.SendAsync<GetReorderItemsRequest, FenvolixPageData<MenuItem>>(new GetReorderItemsRequest("A1B2C3"));
                Assert.Equal(new[] { "i-106", "i-103", "i-112", "i-101" }, reorder.DeserializedResponse.Data.Results.Select(i => i.Id));
                var newOrder = new NewOrder { Items = new List<OrderItemModel> { new OrderItemModel { ItemId = "i-106", Name = "Whole Milk" }, new OrderItemModel { ItemId = "i-109", Name = "Sliced Bread" } } };
                var outs = await backend.Service.SendAsync<GetOrderOutsRequest, FenvolixPageData<string>>(new GetOrderOutsRequest(newOrder));
                Assert.Equal(new[] { "Sliced Bread" }, outs.DeserializedResponse.Data.Results);

                Assert.True(await DataServices.UpdateOrder("o-3", new ApprovalObject { OrderId = "o-3", Status = OrderStatus.UserCancelled, CardId = "card-1" }));
                Assert.Equal(OrderStatus.UserCancelled, (await DataServices.GetOrder("o-3")).Status);
                Assert.True((await DataServices.SubmitProductsClaim(order, order.Items.Take(1))).IsSuccess);
                Assert.False((await DataServices.GetOrder("o-1")).CanSubmitClaim);

                Assert.False(await DataServices.UpdateOrder("o-1", new ApprovalObject { OrderId = "o-1", Status = OrderStatus.UserCancelled }));
                Assert.Null(await DataServices.GetOrder("o-2"));
            }
        }

        [Fact]
        public async Task CardsAreAddedVerifiedAndRemoved()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                Assert.True(await DataServices.LoadUserCards());
                Assert.Equal("4242", Helper.globalPaymentMethodList.Single().Last4);

                var created = await backend.Service.SendAsync<CreateUserCardRequest, UserCard>(new CreateUserCardRequest("Ana Rivera", "4111 1111 1111 1111", "12", "2031", "00907", "123"));
                Assert.Equal("Visa", created.DeserializedResponse.Data.Brand);
                Assert.Equal("1111", created.DeserializedResponse.Data.Last4);
                var wrongAmount = await DataServices.TryVerifyPaymentMethod(5m, created.DeserializedResponse.Data.Id);
                Assert.Equal("The amount does not match the charge on the card.", wrongAmount.Message);
                Assert.True((await DataServices.TryVerifyPaymentMethod(0.37m, "card-1")).IsSuccess);

                Assert.True(await DataServices.LoadUserCards());
                Assert.True(await DataServices.DeactivateCustomerCard("card-1"));
                Assert.True(await DataServices.LoadUserCards());
                Assert.Equal("1111", Helper.globalPaymentMethodList.Single().Last4);

                var invalid = await backend.Service.SendAsync<CreateUserCardRequest, UserCard>(new CreateUserCardRequest("Ana Rivera", "4111 1111 1111 1112", "12", "2031", "00907", "123"));
                Assert.Equal("The card number is not valid.", invalid.DeserializedResponse.Error);
            }
        }

        [Fact]
        public async Task LocationsAreAddedEditedGeocodedAndDeleted()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                Assert.True(await DataServices.GetUserLocations());
                Assert.Equal("Home", Helper.globalUserLocationList.Single().Name);

                var added = (await backend.Service.SendAsync<CreateUserLocationRequest, UserLocation>(new CreateUserLocationRequest("Office", "20 Calle Fortaleza", "Lobby", "", "18.4655", "-66.1057"))).DeserializedResponse.Data;
                Assert.Equal("San Juan", added.City);
                Assert.Equal(1001, added.UserId);
                added.Name = "Work";
                var edited = await backend.Service.SendAsync<EditUserLocationRequest, UserLocation>(new EditUserLocationRequest(added));
                Assert.Equal("Work", edited.DeserializedResponse.Data.Name);
                Assert.True(await DataServices.GetUserLocations());
                Assert.Equal(new[] { "Home", "Work" }, Helper.globalUserLocationList.Select(l => l.Name));

                Assert.True(await DataServices.DeleteLocation(added.Id));
                Assert.True(await DataServices.GetUserLocations());
                Assert.Single(Helper.globalUserLocationList);
                Assert.Equal("San Juan", (await DataServices.GetLocationInformation()).City);
                Assert.Equal("San Juan, Puerto Rico", Helper.LocationText);

                var invalid = await backend.Service.SendAsync<CreateUserLocationRequest, UserLocation>(new CreateUserLocationRequest("Beach", "Playa", "", "", "north", "-66.1"));
                Assert.Equal("The location has no valid coordinates.", invalid.DeserializedResponse.Error);
            }
        }

        [Fact]
        public async Task FriendsRequestAcceptShareAndRemove()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                var added = await DataServices.AddFriend("39750042");
                Assert.Equal("Friend request sent to Luis.", added.Message);
                Assert.Equal("You are already friends, or a request is pending.", (await DataServices.AddFriend("39750042")).Message);
                Assert.False((await DataServices.AddFriend("NOPE99")).IsSuccess);
                Assert.Equal("Luis", (await DataServices.FindUser("39750042")).FirstName);

                await backend.SignInAsync("luis@example.com", "luis-pass-1");
                await DataServices.GetFriendRequestsList();
                var request = Helper.globalFriendRequestsList.Single();
                Assert.Equal("Ana Rivera", request.CompleteName);
                Assert.True((await DataServices.UpdateFriendRequest(request.Id, FriendStatus.Accepted)).IsSuccess);

                await backend.SignInAsync("ana@example.com", "ana-pass-1");
                await DataServices.GetFriendsList();
                var luis = Helper.globalFriendsList.Single();
                Assert.Equal("Luis Ortiz", luis.CompleteName);
                Assert.True((await DataServices.ShareOrder("o-1", luis.Id)).IsSuccess);
                Assert.True((await DataServices.RemoveFriend(luis.Id)).IsSuccess);
                await DataServices.GetFriendsList();
                Assert.Empty(Helper.globalFriendsList);
                Assert.Equal("You can only share orders with friends.", (await DataServices.ShareOrder("o-1", luis.Id)).Message);
            }
        }

        [Fact]
        public async Task NotificationsArePagedNewestFirst()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                var first = await DataServices.FetchUserNotifications(0, 2);
                Assert.Equal(new[] { "Your order A1B2C3 was delivered", "Use SAVE5 for $5 off orders over $25" }, first.Select(n => n.Message));
                Assert.Equal("Welcome to CaldeTo, Ana!", (await DataServices.FetchUserNotifications(1, 2)).Single().Message);

                await backend.SignInAsync("luis@example.com", "luis-pass-1");
                await DataServices.AddFriend("26810100");
                await backend.SignInAsync("ana@example.com", "ana-pass-1");
                Assert.Equal("Luis Ortiz sent you a friend request.", (await DataServices.FetchUserNotifications(0, 1)).Single().Message);

                backend.Service.Logout();
                Assert.Empty(await DataServices.FetchUserNotifications(0, 10));
            }
        }

        [Fact]
        public async Task CouponsAreValidatedAndDeliveryCostComesFromDistance()
        {
            await using (var backend = await Backend.StartAsync("ana@example.com", "ana-pass-1"))
            {
                var save5 = await backend.Service.SendAsync<GetCouponRequest, Coupon>(new GetCouponRequest("save5"));
                Assert.True(save5.DeserializedResponse.Data.IsValid);
                Assert.Equal(25m, save5.DeserializedResponse.Data.MinimumAmount);
                var expired = await backend.Service.SendAsync<GetCouponRequest, Coupon>(new GetCouponRequest("WINTER10"));
                Assert.True(expired.DeserializedResponse.Data.IsExpired);
                var unknown = await backend.Service.SendAsync<GetCouponRequest, Coupon>(new GetCouponRequest("NOPE"));
                Assert.Null(unknown.DeserializedResponse.Data);
                Assert.Equal("The coupon NOPE does not exist.", unknown.DeserializedResponse.Error);

                Assert.True(await DataServices.GetUserLocations(true, "l1"));
                var home = Helper.globalUserLocationList.Single();
                Assert.True(home.IsDeliveryAvailable);
                Assert.Equal(1.0, home.DeliveryDistance);
                Assert.Equal(4.49, home.DeliveryCost);
                var slots = await DataServices.GetRegularServiceTime("l1", TimeSpan.FromHours(1), 3, 30, OrderType.Delivery, "ul-1");
                Assert.NotEmpty(slots);
                Assert.All(slots.Values.SelectMany(t => t), t => Assert.Equal(4.49m, t.ActualCost));

                Assert.True(await DataServices.GetUserLocations(true, "l2"));
                Assert.False(Helper.globalUserLocationList.Single().IsDeliveryAvailable);
                Assert.False(await DataServices.GetUserLocations(true, "nowhere"));
            }
        }

        [Fact]
        public async Task AnalyticsSumTheStoredOrders()
        {
            await using (var backend = await Backend.StartAsync("admin@example.com", "admin-pass-1"))
            {
                Helper.MoMObject = new MoMObject();
                Assert.Null(await DataServices.GetMoMAnalytics());
                Assert.Equal(35.59m, Helper.MoMObject.TodaySales);
                Assert.Equal(2, Helper.MoMObject.TodaySalesCount);
                Assert.Null(await DataServices.GetWoWAnalytics());
                Assert.Equal(77.47m, Helper.MoMObject.RollingCurrentMonthSales);
                Assert.Equal(46.90m, Helper.MoMObject.RollingLastMonthSales);
                Assert.Equal(65.18m, Helper.MoMObject.RollingMoMGrowth);
                Assert.Null(await DataServices.GetProductsAnalytics());
                Assert.Equal("Long Grain Rice", Helper.MoMObject.TopProducts[0].Name);
                Assert.Null(await DataServices.GetCatalogAnalytics("b1"));
                Assert.Equal(1, Helper.MoMObject.TotalUnavailableProducts);
                Assert.Null(await DataServices.GetTodayOrdersAnalytics("b1"));
                Assert.Equal("o-3", Helper.MoMObject.Active.Single().Id);
                Assert.Equal("o-2", Helper.MoMObject.Completed.Single().Id);

                var yearStart = new DateTime(DateTime.UtcNow.Year, 1, 1);
                Assert.Null(await DataServices.GetYTDAnalytics(""));
                Assert.Equal(new[] { 0, 0, 2, 10, 40 }.Count(days => DateTime.UtcNow.AddDays(-days) >= yearStart), Helper.YTDObject.YtdCount);

                Assert.True(await DataServices.UpdateOrder("o-3", new ApprovalObject { OrderId = "o-3", Status = OrderStatus.BusinessCancelled }));
                Assert.Null(await DataServices.GetMoMAnalytics());
                Assert.Equal(23.82m, Helper.MoMObject.TodaySales);

                await backend.SignInAsync("ana@example.com", "ana-pass-1");
                Assert.Equal("This account has no staff role.", await DataServices.GetWoWAnalytics());
            }
        }
    }
}
