// Stand-in for the CaldeTo backend API: the route table and what each route does with the data.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public sealed partial class BackendServer
    {
        /// <summary>
        /// Client SearchType members, by their enum value.
        /// </summary>
        static readonly string[] SearchTypes =
        {
            "all", "department", "category", "favorites", "wishlist", "offers", "sponsored", "mypantry", "winebot", "recentlyadded",
            "madeLocally", "econocatalog", "customDepartment01", "customDepartment02", "customDepartment03", "healthy", "AllNatural",
            "LactoseFree", "SugarFree", "Keto", "Organic", "Vegan", "Vegetarian", "GlutenFree", "Antioxidant", "NutFree", "NonGmo",
            "GrassFed", "Grouping", "Disconnected", "customDepartment04", "customDepartment05", "customDepartment06", "Text",
            "CreatedForYou", "TopSelling", "Popular", "RecentlyOrdered", "RecentlyViewed", "PastPurchases", "RecentlyBought",
            "SyvatorCatalog", "Dietary", "Allergies", "Eggs", "Spice", "Kosher", "LowSodium", "Olo_PopularItems", "Olo_Trending",
            "Olo_Favorites", "Olo_MostOrdered", "Olo_Recents", "AllergenFreeMenu", "Melrerel_PreviousOrders",
            "Melrerel_FeaturedPromotions", "Melrerel_RecommendedJustForYou", "Melrerel_TrendingNow", "Melrerel_FavoritesToday",
            "Beverages", "Dairy", "Frozen", "Hygene", "Produce", "Snacks", "Meat", "Bakery", "Pastry", "Breakfast", "Grocery",
            "PrintAd", "SpecialOffers", "Pharmacy", "HardwareTools", "AsSeenInTv", "EnEspanol", "Section"
        };

        // OrderStatus values the server reasons about.
        const int Placed = 0, Accepted = 3, Ready = 4, CustomerPickedUp = 6, Delivered = 7, PickingStarted = 16, WaitingForCustomer = 20,
            PendingEbtPayment = 26, PendingPayment = 30, UnderReview = 32, WaitingForPayment = 36;

        static bool Cancelled(int s) => s >= 8 && s <= 11;

        static bool Completed(int s) => s == CustomerPickedUp || s == Delivered;

        static bool IsActive(int s) => !Cancelled(s) && !Completed(s) && s != 12 && s != 13 && s != 25 && s != 29;

        static int Status(JObject o) => (int)o["Status"];

        void MapRoutes()
        {
            // Session and profile
            Map("POST", "oauth/token", Access.Public, Token);
            Map("GET", "users/refreshstate", Access.User, c => Ok(StateFor(c.User)));
            Map("PUT", "users/me", Access.User, UpdateProfile);
            Map("POST", "users/ticket/create", Access.User, CreateTicket);
            Map("GET", "users/isphoneconfirmed", Access.User, c => Ok(c.User["Profile"]["PhoneNumberConfirmed"]));
            Map("GET", "users/me/phone/verify", Access.User, SendPhoneCode);
            Map("POST", "users/me/phone/verify", Access.User, VerifyPhoneCode);
            Map("POST", "users/me/reset", Access.Public, PasswordReset);
            Map("GET", "users/me/{token}/facebook", Access.Public, FacebookId);
            Map("POST", "users/updatelicenseplate", Access.User, c => SetProfile(c, "LicensePlateType", (int)D(c.Body, "type"), "License plate preference saved."));
            Map("POST", "users/favstore/{id}", Access.User, c => Business(c.Args[0]) == null ? Fail("Store not found.") : SetProfile(c, "FavStoreId", c.Args[0], "Favourite store saved."));
            Map("GET", "users/favorites", Access.User, c => Ok(Page(c.User["Favorites"].Select(f => new JObject { ["MenuItemId"] = f, ["IsActive"] = true }))));
            Map("POST", "users/favorites/{id}", Access.User, c => Toggle(c, "Favorites"));
            Map("POST", "users/wishlist/{id}", Access.User, c => Toggle(c, "Wishlist"));
            Map("POST", "users/me/availablerewards", Access.User, Rewards);
            Map("GET", "users/businessprofiles", Access.User, c => Ok(Page(Arr("BusinessProfiles").Where(p => (string)p["UserId"] == c.UserId))));
            Map("GET", "users/start/cards", Access.Public, c => Ok(Page(Arr("StartCards").OrderByDescending(x => B(x, "Prioritize")).ThenBy(x => D(x, "Ordering")))));
            Map("GET", "users/me/notifications/{page}/{size}", Access.User, Notifications);
            Map("POST", "users/interactions/generic", Access.User, c => Sink(c, "Interactions"));
            Map("POST", "users/interactions/mi", Access.User, c => Sink(c, "Interactions"));
            Map("POST", "users/interactions/push", Access.User, c => Sink(c, "Interactions"));
            Map("POST", "users/userlog", Access.User, c => Sink(c, "UserLogs"));

            // Friends
            Map("GET", "users/find/{code}", Access.User, FindUser);
            Map("GET", "users/friendships", Access.User, c => Ok(Page(Friendships(c, f => (int)f["Status"] == 1))));
            Map("GET", "users/friendRequests", Access.User, c => Ok(Page(Friendships(c, f => (int)f["Status"] == 0 && (string)f["FriendId"] == c.UserId))));
            Map("PUT", "users/friendship/{code}", Access.User, AddFriend);
            Map("POST", "users/friendship/remove/{id}", Access.User, RemoveFriend);
            Map("PUT", "users/friendship/update/{id}/{status}", Access.User, AnswerFriend);
            Map("POST", "users/shareorder", Access.User, ShareOrder);

            // Cards and locations
            Map("GET", "users/me/cards", Access.User, c => Ok(Page(UserList("Cards", c.UserId).Where(x => (int)x["Status"] == 0).Select(CardView))));
            Map("POST", "users/me/cards", Access.User, AddCard);
            Map("DELETE", "users/me/cards/{id}", Access.User, c => RemoveFrom(UserList("Cards", c.UserId), c.Args[0], "Card"));
            Map("POST", "users/me/cards/validate", Access.User, ValidateCard);
            Map("GET", "users/me/locations", Access.User, c => Ok(Page(UserList("Locations", c.UserId))));
            Map("POST", "users/me/locations/new", Access.User, AddLocation);
            Map("POST", "users/me/locations", Access.User, EditLocation);
            Map("DELETE", "users/me/locations/{id}", Access.User, c => RemoveFrom(UserList("Locations", c.UserId), c.Args[0], "Location"));
            Map("GET", "deliveries/locationswithcost", Access.User, LocationsWithCost);
            Map("GET", "deliveries/{latlon}/geocode", Access.Public, Geocode);

            // Stores and menus
            Map("GET", "businesses/fast", Access.Public, FastBusinesses);
            Map("GET", "businesses/v2/{id}", Access.Public, c => Business(c.Args[0]) is JObject b ? Ok(b) : Fail("Store not found."));
            Map("GET", "businesses/V2/{id}/web/menu", Access.Public, c => Business(c.Args[0]) == null ? Fail("Store not found.") : Ok(db["MenuConfigs"][c.Args[0]] ?? new JObject()));
            Map("GET", "businesses/V2/{id}/menu/{limit}", Access.Public, Menu);
            Map("GET", "businesses/V2/{id}/departments/{limit}", Access.Public, c => Ok(Page(PerGroup(StoreItems(c.Args[0]), "menuSuperSectionId", int.Parse(c.Args[1])).Select(i => ItemView(i, c)))));
            Map("GET", "businesses/V2/{id}/healthydepartments/{limit}", Access.Public, c => Ok(Page(PerGroup(StoreItems(c.Args[0]).Where(i => B(i, "IsHealthy")), "menuSuperSectionId", int.Parse(c.Args[1])).Select(i => ItemView(i, c)))));
            Map("GET", "businesses/V2/{id}/categories/{dept}/{limit}", Access.Public, c => Ok(Page(PerGroup(StoreItems(c.Args[0]).Where(i => Same((string)i["menuSuperSectionId"], c.Args[1])), "menuSectionId", int.Parse(c.Args[2])).Select(i => ItemView(i, c)))));
            Map("GET", "deli/{id}/delimenu", Access.Public, c => Ok(Page(StoreItems(c.Args[0], true).Select(i => ItemView(i, c)))));
            Map("GET", "businesses/{store}/{item}/related", Access.Public, Related);
            Map("PUT", "orders/V2/productList", Access.Public, c => Ok(Page(((c.Body as JObject)?.GetValue("ItemList", StringComparison.OrdinalIgnoreCase) as JArray ?? new JArray()).Select(id => MenuItem((string)id)).Where(i => i != null).Select(i => ItemView(i, c)))));
            Map("POST", "businesses/V2/upcsearch", Access.Public, UpcSearch);
            Map("POST", "businesses/V3/{store}/{limit}/{page}", Access.Public, c => Ok(Page(Search(c, c.Args[0]), int.Parse(c.Args[2]), int.Parse(c.Args[1]))));
            Map("POST", "businesses/V4/{store}/{limit}/{page}", Access.Public, TimedSearch);
            Map("POST", "businesses/V3/{id}/suggestions", Access.Public, Suggestions);
            Map("GET", "businesses/deliverycoverage/{id}", Access.Public, c => Ok(Page(Arr("Coverages").Where(x => Same((string)x["BusinessId"], c.Args[0])))));
            Map("GET", "businesses/deliverycoverages", Access.Public, c => Ok(Page(Arr("Coverages"))));
            Map("GET", "businesses/payments/options/{location}/{service}", Access.Public, PaymentOptions);
            Map("GET", "businesses/promo/images", Access.Public, c => Ok(Page(Arr("PromoImages").Where(p => (DateTime)p["StartDate"] <= DateTime.UtcNow && (DateTime)p["EndDate"] >= DateTime.UtcNow))));
            Map("POST", "businesses/hours/v3/{location}", Access.User, c => Slots(c, false));
            Map("POST", "deli/deli/hours/v2/{location}", Access.User, c => Slots(c, true));
            Map("POST", "businesses/claim/product", Access.User, c => Claim(c, "product"));
            Map("POST", "businesses/claim/refund", Access.User, c => Claim(c, "refund"));

            // Cart, coupons and orders
            Map("GET", "orders/cloudcart", Access.User, c => Ok(Page(Arr("CloudCart").Where(x => (string)x["CustomerId"] == c.UserId))));
            Map("POST", "orders/cloudcart/add/{business}", Access.User, CartAdd);
            Map("POST", "orders/cloudcart/{item}/remove/{all}", Access.User, CartRemove);
            Map("PUT", "orders/cloudcart/clear", Access.User, CartClear);
            Map("GET", "orders/coupon/{code}/validate", Access.User, Coupon);
            Map("POST", "orders/validateouts", Access.User, Outs);
            Map("GET", "users/pendingorder", Access.User, c => Ok(MyOrders(c).Where(o => IsActive(Status(o))).OrderByDescending(o => (DateTime)o["Date"]).FirstOrDefault()));
            Map("POST", "users/v2/orders", Access.User, OrderHistory);
            Map("GET", "orders/order/{id}", Access.User, c => OrderFor(c, c.Args[0]) is JObject o ? Ok(o) : Fail("Order not found."));
            Map("GET", "orders/order/{id}/checks", Access.User, Checks);
            Map("GET", "orders/trx/history/{id}", Access.User, c => OrderFor(c, c.Args[0]) is JObject o ? Ok(Page(o["Transactions"] ?? new JArray())) : Fail("Order not found."));
            Map("POST", "orders", Access.User, CreateOrder);
            Map("PUT", "orders", Access.User, UpdateOrder);
            Map("PUT", "orders/changeordername", Access.User, RenameOrder);
            Map("PUT", "orders/reorder/{code}", Access.User, Reorder);
            Map("PUT", "orders/updatecardidimage/{id}", Access.User, CardIdImage);
            Map("GET", "orders/pendingfeedback", Access.User, PendingFeedback);
            Map("POST", "orders/feedback", Access.User, OrderFeedback);
            Map("POST", "selfcheckout/checkout/{lane}/{customer}", Access.User, LaneCheckout);
            Map("POST", "selfcheckout/sc/complete", Access.User, CompletePayment);
            Map("POST", "deliveries/pucheckin/{station}/{customer}", Access.User, c => StationCheckIn(c, false));
            Map("POST", "deliveries/pucheckin/v2/{station}/{customer}", Access.User, c => StationCheckIn(c, true));

            // Staff
            Map("GET", "orders/EBT/orders", Access.Staff, c => Ok(Page(Arr("Orders").Where(o => (int)o["PaymentType"] == 4 && !B(o, "EBTPaymentCompleted") && !Cancelled(Status((JObject)o))))));
            Map("PUT", "orders/ebt/deliverypayment/{type}", Access.Staff, DeliveryPaymentMark);
            Map("PUT", "orders/ebt/payment/{id}", Access.Staff, CompleteEbt);
            Map("PUT", "orders/ebt/receipt/{id}", Access.Staff, c => SetOrderField(c, "EbtReceiptUrl", S(c.Body, "url")));
            Map("POST", "orders/deli/alert/{id}", Access.Staff, DeliAlert);
            Map("GET", "orders/override", Access.Staff, c => Ok(Page(Arr("Orders").Where(o => Status((JObject)o) == UnderReview || Status((JObject)o) == PendingPayment))));
            Map("GET", "deliveries/pending", Access.Staff, PendingDeliveries);
            Map("PUT", "deliveries/{id}/signature", Access.Staff, Signature);
            Map("POST", "businesses/V2/{id}/orders/fast/{limit}/{offset}/{filter}", Access.Staff, PickerOrders);
            Map("GET", "marketing/push/list", Access.Staff, c => Ok(Page(Arr("PushNotifications").OrderByDescending(p => (DateTime)p["DeliveryDate"]))));

            // Analytics
            Map("GET", "analytics/mom", Access.Staff, c => Ok(MoM(null)));
            Map("GET", "analytics/mom/V2/{id}", Access.Staff, c => Ok(MoM(c.Args[0])));
            Map("GET", "analytics/mom/year", Access.Staff, c => Ok(YearMoM(null)));
            Map("GET", "analytics/mom/year/{id}", Access.Staff, c => Ok(YearMoM(c.Args[0])));
            Map("GET", "analytics/wow", Access.Staff, c => Ok(Rolling(null, new JObject())));
            Map("GET", "analytics/ytd/{id?}", Access.Staff, Ytd);
            Map("GET", "analytics/topproducts/{id?}", Access.Staff, TopProducts);
            Map("GET", "analytics/catalog/{id}", Access.Staff, c => Ok(Catalog(c.Args[0], new JObject())));
            Map("GET", "analytics/todayorders/{id}", Access.Staff, TodayOrders);
            Map("GET", "analytics/today/{location}", Access.Staff, c => Ok(Page(Today(c["locationId"] ?? c.Args[0]))));
            Map("GET", "analytics/getperishables", Access.User, Perishables);
        }

        // ---- session and profile ----

        /// <summary>
        /// oauth/token: password, refresh_token and social grants; replies OAuthData (unwrapped).
        /// </summary>
        Reply Token(Call c)
        {
            var grant = c["grant_type"];
            JObject user = null;
            string error;
            if (grant == "password")
            {
                user = Arr("Users").Cast<JObject>().FirstOrDefault(u => Same((string)u["Profile"]["Email"], c["username"]) && (string)u["Password"] == c["password"]);
                error = "The user name or password is incorrect.";
            }
            else if (grant == "refresh_token")
            {
                var refresh = c["refresh_token"] ?? "";
                if (refreshTokens.TryGetValue(refresh, out var userId))
                {
                    refreshTokens.Remove(refresh);
                    user = UserById(userId);
                }
                error = "The refresh token is invalid or has expired.";
            }
            else
            {
                var token = c["client_token"];
                user = string.IsNullOrEmpty(token) || grant == null ? null : Arr("Users").Cast<JObject>().FirstOrDefault(u => (string)u["SocialTokens"]?[grant] == token);
                error = "No account is linked to this " + grant + " sign-in.";
            }
            if (user == null)
            {
                return new Reply { Status = 400, Body = new JObject { ["Error"] = error } };
            }
            var access = NewToken();
            var next = NewToken();
            accessTokens[access] = ((string)user["Profile"]["Id"], DateTime.UtcNow + TokenLifetime);
            refreshTokens[next] = (string)user["Profile"]["Id"];
            return new Reply
            {
                Body = new JObject
                {
                    ["access_token"] = access,
                    ["token_type"] = "bearer",
                    ["expires_in"] = (int)TokenLifetime.TotalSeconds,
                    ["refresh_token"] = next,
                    ["Error"] = null,
                    ["State"] = StateFor(user)
                }
            };
        }

        /// <summary>
        /// The StateVariable: the configuration with the user's profile.
        /// </summary>
        JObject StateFor(JObject user)
        {
            var state = (JObject)db["State"].DeepClone();
            state["Profile"] = user["Profile"].DeepClone();
            return state;
        }

        Reply SetProfile(Call c, string field, JToken value, string message)
        {
            c.User["Profile"][field] = value;
            return Ok(null, message);
        }

        /// <summary>
        /// users/me (PUT): takes the editable fields of the sent MeUser. A first name is required, and a
        /// birth date where the profile requires one. Replies the saved profile.
        /// </summary>
        Reply UpdateProfile(Call c)
        {
            var profile = (JObject)c.User["Profile"];
            var body = c.Body as JObject ?? new JObject();
            if (string.IsNullOrWhiteSpace(S(body, "FirstName")))
            {
                return Fail("A first name is required.");
            }
            var birthDate = body.GetValue("BirthDate", StringComparison.OrdinalIgnoreCase);
            if ((birthDate == null || birthDate.Type == JTokenType.Null) && B(profile, "IsBirthDateRequired"))
            {
                return Fail("A birth date is required.");
            }
            foreach (var field in new[] { "FirstName", "LastName", "BirthDate", "PushChannel" })
            {
                profile[field] = body.GetValue(field, StringComparison.OrdinalIgnoreCase)?.DeepClone();
            }
            return Ok(profile.DeepClone(), "Your profile was saved.");
        }

        /// <summary>
        /// users/ticket/create: a message to a store's support (the service's when no store is named).
        /// Subject, message and email are required; an order ticket names one of the caller's orders.
        /// </summary>
        Reply CreateTicket(Call c)
        {
            const int OrderTicket = 1;
            var business = Business(S(c.Body, "BusinessId"));
            var orderId = S(c.Body, "OrderId");
            var order = Order(orderId ?? "");
            if (new[] { "Subject", "Message", "Email" }.Any(f => string.IsNullOrWhiteSpace(S(c.Body, f))))
            {
                return Fail("A subject, a message and an email address are required.");
            }
            if ((!string.IsNullOrEmpty(orderId) || (int)D(c.Body, "Type") == OrderTicket) && (string)order?["CustomerId"] != c.UserId)
            {
                return Fail(string.IsNullOrEmpty(orderId) ? "An order ticket needs the code of one of your orders." : "No order of yours has the code " + orderId + ".");
            }
            var id = NewId("tk");
            Arr("Tickets").Add(new JObject { ["Id"] = id, ["CustomerId"] = c.UserId, ["BusinessId"] = business?["Id"], ["OrderId"] = order?["Id"], ["Type"] = (int)D(c.Body, "Type"), ["Email"] = S(c.Body, "Email"), ["Subject"] = S(c.Body, "Subject"), ["Message"] = S(c.Body, "Message"), ["Date"] = DateTime.UtcNow });
            var to = business == null ? (string)db["State"]["SupportEmail"] : (string)business["Name"] + " support";
            return Ok(null, "Ticket " + id + " was sent to " + to + ". The answer will go to " + S(c.Body, "Email") + ".");
        }

        Reply SendPhoneCode(Call c)
        {
            var code = random.Next(100000, 1000000).ToString(CultureInfo.InvariantCulture);
            c.User["PhoneCode"] = code;
            SendText(c.User, "Your CaldeTo verification code is " + code);
            return Ok(null, "A verification code was sent to " + (string)c.User["Profile"]["PhoneNumber"] + ".");
        }

        Reply VerifyPhoneCode(Call c)
        {
            var expected = (string)c.User["PhoneCode"];
            if (expected == null || c["code"] != expected)
            {
                return Fail("Invalid token.");
            }
            c.User.Remove("PhoneCode");
            return SetProfile(c, "PhoneNumberConfirmed", true, "Your phone number is confirmed.");
        }

        Reply PasswordReset(Call c)
        {
            var email = c["email"];
            if (!Arr("Users").Any(u => Same((string)u["Profile"]["Email"], email)))
            {
                return Fail("No account uses " + email + ".");
            }
            Console.WriteLine("[Email to " + email + "] A password reset link for your CaldeTo account.");
            return Ok(null, "Password reset instructions were sent to " + email + ".");
        }

        Reply FacebookId(Call c)
        {
            var user = Arr("Users").Cast<JObject>().FirstOrDefault(u => (string)u["SocialTokens"]?["facebook"] == c.Args[0]);
            return user == null ? Fail("This Facebook token is not recognised.") : Ok(null, (string)user["FacebookId"]);
        }

        Reply Toggle(Call c, string list)
        {
            if (MenuItem(c.Args[0]) == null)
            {
                return Fail("Item not found.");
            }
            var ids = (JArray)c.User[list];
            var existing = ids.FirstOrDefault(t => (string)t == c.Args[0]);
            if (existing != null)
            {
                existing.Remove();
                return Ok(null, "Removed from " + list.ToLowerInvariant() + ".");
            }
            ids.Add(c.Args[0]);
            return Ok(null, "Added to " + list.ToLowerInvariant() + ".");
        }

        /// <summary>
        /// Reward amounts the user can apply: multiples of the reward step up to the balance and price.
        /// </summary>
        Reply Rewards(Call c)
        {
            var step = D(db["Settings"], "RewardStep");
            var max = Math.Min(D(c.User["Profile"], "RewardsBalance"), D(c.Body, "price"));
            var amounts = new JArray();
            for (var a = step; a <= max; a += step)
            {
                amounts.Add(a);
            }
            return Ok(Page(amounts));
        }

        Reply Notifications(Call c)
        {
            var list = UserList("Notifications", c.UserId).Where(n => (DateTime)n["ExpirationDate"] > DateTime.UtcNow).OrderByDescending(n => (DateTime)n["CreationDate"]);
            return Ok(Page(list, int.Parse(c.Args[0]), int.Parse(c.Args[1])));
        }

        void Notify(string userId, string message, int type, string action = null)
        {
            UserList("Notifications", userId).Add(new JObject
            {
                ["CreationDate"] = DateTime.UtcNow,
                ["ExpirationDate"] = DateTime.UtcNow.AddDays(30),
                ["Message"] = message,
                ["Type"] = type,
                ["Channel"] = 0,
                ["Action"] = action
            });
        }

        /// <summary>
        /// Telemetry and client logs: appended to a list in memory.
        /// </summary>
        Reply Sink(Call c, string list)
        {
            Arr(list).Add(new JObject { ["UserId"] = c.UserId, ["Date"] = DateTime.UtcNow, ["Body"] = c.Body });
            return Ok();
        }

        // ---- friends ----

        Reply FindUser(Call c)
        {
            var user = Arr("Users").Cast<JObject>().FirstOrDefault(u => Same((string)u["Profile"]["FriendCode"], c.Args[0]));
            if (user == null)
            {
                return Fail("No user has the friend code " + c.Args[0] + ".");
            }
            var p = user["Profile"];
            return Ok(new JObject { ["Id"] = p["Id"], ["FirstName"] = p["FirstName"], ["LastName"] = p["LastName"], ["Avatar"] = p["Avatar"], ["FriendCode"] = p["FriendCode"] });
        }

        /// <summary>
        /// The caller's friendships that match, each as the other person with the friendship id.
        /// </summary>
        IEnumerable<JObject> Friendships(Call c, Func<JObject, bool> which)
        {
            foreach (JObject f in Arr("Friendships"))
            {
                var mine = (string)f["UserId"] == c.UserId || (string)f["FriendId"] == c.UserId;
                if (!mine || !which(f))
                {
                    continue;
                }
                var other = UserById((string)f["UserId"] == c.UserId ? (string)f["FriendId"] : (string)f["UserId"])["Profile"];
                yield return new JObject
                {
                    ["Id"] = f["Id"],
                    ["UserId"] = other["Id"],
                    ["FirstName"] = other["FirstName"],
                    ["LastName"] = other["LastName"],
                    ["Avatar"] = other["Avatar"],
                    ["Gender"] = other["Gender"],
                    ["Status"] = f["Status"]
                };
            }
        }

        JObject Friendship(Call c, string id) => Arr("Friendships").Cast<JObject>().FirstOrDefault(f => (string)f["Id"] == id && ((string)f["UserId"] == c.UserId || (string)f["FriendId"] == c.UserId));

        Reply AddFriend(Call c)
        {
            var target = Arr("Users").Cast<JObject>().FirstOrDefault(u => Same((string)u["Profile"]["FriendCode"], c.Args[0]));
            if (target == null)
            {
                return Fail("No user has the friend code " + c.Args[0] + ".");
            }
            var targetId = (string)target["Profile"]["Id"];
            if (targetId == c.UserId)
            {
                return Fail("That is your own friend code.");
            }
            if (Arr("Friendships").Any(f => (int)f["Status"] != 2 && ((string)f["UserId"] == c.UserId && (string)f["FriendId"] == targetId || (string)f["UserId"] == targetId && (string)f["FriendId"] == c.UserId)))
            {
                return Fail("You are already friends, or a request is pending.");
            }
            Arr("Friendships").Add(new JObject { ["Id"] = NewId("fr"), ["UserId"] = c.UserId, ["FriendId"] = targetId, ["Status"] = 0, ["CreatedAt"] = DateTime.UtcNow });
            var me = c.User["Profile"];
            Notify(targetId, (string)me["FirstName"] + " " + (string)me["LastName"] + " sent you a friend request.", 0);
            return Ok(null, "Friend request sent to " + (string)target["Profile"]["FirstName"] + ".");
        }

        Reply RemoveFriend(Call c)
        {
            var f = Friendship(c, c.Args[0]);
            if (f == null)
            {
                return Fail("Friendship not found.");
            }
            f.Remove();
            return Ok(null, "Friend removed.");
        }

        Reply AnswerFriend(Call c)
        {
            var f = Friendship(c, c.Args[0]);
            var status = int.Parse(c.Args[1]);
            if (f == null || (string)f["FriendId"] != c.UserId || (int)f["Status"] != 0)
            {
                return Fail("Friend request not found.");
            }
            if (status != 1 && status != 2)
            {
                return Fail("A request can only be accepted or denied.");
            }
            f["Status"] = status;
            return Ok(null, status == 1 ? "Friend request accepted." : "Friend request denied.");
        }

        Reply ShareOrder(Call c)
        {
            var order = Order(S(c.Body, "OrderId"));
            if (order == null || (string)order["CustomerId"] != c.UserId)
            {
                return Fail("Order not found.");
            }
            var friendId = S(c.Body, "FriendId");
            var friend = Friendships(c, f => (int)f["Status"] == 1).FirstOrDefault(f => (string)f["Id"] == friendId || (string)f["UserId"] == friendId);
            if (friend == null)
            {
                return Fail("You can only share orders with friends.");
            }
            order["FriendId"] = friend["UserId"];
            order["Friend"] = new JObject { ["Id"] = friend["UserId"], ["FirstName"] = friend["FirstName"], ["LastName"] = friend["LastName"], ["Avatar"] = friend["Avatar"] };
            order["PickUpName"] = (string)friend["FirstName"] + " " + (string)friend["LastName"];
            var me = c.User["Profile"];
            Notify((string)friend["UserId"], (string)me["FirstName"] + " " + (string)me["LastName"] + " shared order " + (string)order["ConfirmationCode"] + " with you.", 2, "order/" + (string)order["Id"]);
            return Ok(null, "Order shared with " + (string)friend["FirstName"] + ".");
        }

        // ---- cards and locations ----

        static JObject CardView(JToken card)
        {
            var view = (JObject)card.DeepClone();
            view.Remove("SecurityCharge");
            return view;
        }

        /// <summary>
        /// Adds a card from form fields after a Luhn, expiry and CVC check; the bank's verification
        /// micro-charge is kept for users/me/cards/validate.
        /// </summary>
        Reply AddCard(Call c)
        {
            var number = new string((c["number"] ?? "").Where(char.IsDigit).ToArray());
            var sum = 0;
            for (int i = 0; i < number.Length; i++)
            {
                var d = number[number.Length - 1 - i] - '0';
                sum += i % 2 == 1 ? (d * 2 > 9 ? d * 2 - 9 : d * 2) : d;
            }
            if (number.Length < 13 || number.Length > 19 || sum % 10 != 0)
            {
                return Fail("The card number is not valid.");
            }
            if (!int.TryParse(c["expMonth"], out var month) || !int.TryParse(c["expYear"], out var year) || month < 1 || month > 12)
            {
                return Fail("The expiration date is not valid.");
            }
            year = year < 100 ? 2000 + year : year;
            if (new DateTime(year, month, 1).AddMonths(1) <= DateTime.UtcNow)
            {
                return Fail("The card has expired.");
            }
            if (!(c["cvc"] ?? "").All(char.IsDigit) || (c["cvc"] ?? "").Length < 3 || (c["cvc"] ?? "").Length > 4)
            {
                return Fail("The security code is not valid.");
            }
            var brand = number[0] == '4' ? "Visa" : number[0] == '5' ? "MasterCard" : number[0] == '3' ? "American Express" : number[0] == '6' ? "Discover" : "Card";
            var last4 = number.Substring(number.Length - 4);
            var charge = Math.Round((decimal)random.Next(10, 100) / 100, 2);
            var card = new JObject
            {
                ["Id"] = NewId("card"),
                ["Brand"] = brand,
                ["Last4"] = last4,
                ["Nickname"] = brand + " " + last4,
                ["NameOnCard"] = c["name"],
                ["CardholderName"] = c["name"],
                ["ExpMonth"] = month.ToString("00"),
                ["ExpYear"] = year.ToString(CultureInfo.InvariantCulture),
                ["AddressZip"] = c["addressZip"],
                ["Status"] = 0,
                ["Type"] = 0,
                ["Provider"] = 0,
                ["PassedSecurity"] = false,
                ["SecurityCharge"] = charge
            };
            UserList("Cards", c.UserId).Add(card);
            Console.WriteLine("[Bank] card ending " + last4 + " was charged $" + charge.ToString("0.00", CultureInfo.InvariantCulture) + " to verify it.");
            return Ok(CardView(card), "Card added.");
        }

        Reply ValidateCard(Call c)
        {
            var card = UserList("Cards", c.UserId).FirstOrDefault(x => (string)x["Id"] == S(c.Body, "CardId"));
            if (card == null)
            {
                return Fail("Card not found.");
            }
            if (D(card, "SecurityCharge") != D(c.Body, "Amount"))
            {
                return Fail("The amount does not match the charge on the card.");
            }
            card["PassedSecurity"] = true;
            return Ok(null, "Card verified.");
        }

        Reply RemoveFrom(JArray list, string id, string what)
        {
            var entry = list.FirstOrDefault(x => (string)x["Id"] == id);
            if (entry == null)
            {
                return Fail(what + " not found.");
            }
            entry.Remove();
            return Ok(null, what + " removed.");
        }

        /// <summary>
        /// The nearest known place to a point (the reverse geocode).
        /// </summary>
        JObject Place(double lat, double lon) => Arr("Places").Cast<JObject>().OrderBy(p => Miles(lat, lon, (double)p["Lat"], (double)p["Lon"])).First();

        Reply AddLocation(Call c)
        {
            if (string.IsNullOrWhiteSpace(c["name"]) || string.IsNullOrWhiteSpace(c["addressLine"]))
            {
                return Fail("A name and an address are required.");
            }
            double lat, lon;
            try
            {
                lat = Coord(c["lat"]);
                lon = Coord(c["lon"]);
            }
            catch (Exception)
            {
                return Fail("The location has no valid coordinates.");
            }
            var location = new JObject
            {
                ["Id"] = NewId("ul"),
                ["Name"] = c["name"],
                ["AddressLine"] = c["addressLine"],
                ["Instructions"] = c["instructions"],
                ["AdditionalInstructions"] = c["additionalInstructions"],
                ["City"] = Place(lat, lon)["City"],
                ["Lat"] = lat.ToString(CultureInfo.InvariantCulture),
                ["Lon"] = lon.ToString(CultureInfo.InvariantCulture),
                ["IsActive"] = true,
                ["UserId"] = int.Parse(c.UserId)
            };
            UserList("Locations", c.UserId).Add(location);
            return Ok(location, "Location added.");
        }

        Reply EditLocation(Call c)
        {
            var location = UserList("Locations", c.UserId).FirstOrDefault(x => (string)x["Id"] == S(c.Body, "Id"));
            if (location == null)
            {
                return Fail("Location not found.");
            }
            foreach (var field in new[] { "Name", "AddressLine", "Instructions", "AdditionalInstructions", "Lat", "Lon", "City" })
            {
                if (S(c.Body, field) != null)
                {
                    location[field] = S(c.Body, field);
                }
            }
            return Ok(location, "Location updated.");
        }

        /// <summary>
        /// Delivery from a store location to a point: miles, cost (base plus per mile) and availability.
        /// </summary>
        (double Miles, decimal Cost, bool Available) Delivery(JObject storeLocation, double lat, double lon)
        {
            var miles = Miles((double)storeLocation["Geo"]["lat"], (double)storeLocation["Geo"]["lon"], lat, lon);
            var cost = D(db["State"], "MinimumDeliveryCost") + D(db["Settings"], "DeliveryCostPerMile") * (decimal)miles;
            var available = B(storeLocation, "IsDeliveryAvailable") && miles <= (double)D(db["State"], "DeliveryDistanceThreshold");
            return (Math.Round(miles, 1), Math.Round(cost, 2), available);
        }

        Reply LocationsWithCost(Call c)
        {
            var store = StoreLocation(c["locationid"]).Location;
            if (store == null)
            {
                return Fail("Store location not found.");
            }
            var list = new JArray();
            foreach (var l in UserList("Locations", c.UserId))
            {
                var copy = (JObject)l.DeepClone();
                var d = Delivery(store, Coord((string)l["Lat"]), Coord((string)l["Lon"]));
                copy["DeliveryDistance"] = d.Miles;
                copy["DeliveryCost"] = (double)d.Cost;
                copy["IsDeliveryAvailable"] = d.Available;
                list.Add(copy);
            }
            return Ok(Page(list));
        }

        Reply Geocode(Call c)
        {
            var point = ParseGeo(c.Args[0]);
            if (point == null)
            {
                return Fail("Not a coordinate: " + c.Args[0]);
            }
            var place = Place(point.Value.Lat, point.Value.Lon);
            return Ok(new JObject { ["City"] = place["City"], ["Country"] = place["Country"], ["Zip"] = place["Zip"], ["Street"] = place["Street"] });
        }

        // ---- stores and menus ----

        /// <summary>
        /// Every store with each location's distance from the given delivery location (or the
        /// device position), nearest first; delivery is available within the distance threshold.
        /// </summary>
        Reply FastBusinesses(Call c)
        {
            var from = ParseGeo(c.Geo);
            if (!string.IsNullOrEmpty(c["locationId"]))
            {
                var mine = c.User == null ? null : UserList("Locations", c.UserId).FirstOrDefault(l => (string)l["Id"] == c["locationId"]);
                if (mine == null)
                {
                    return Fail("Delivery location not found.");
                }
                from = (Coord((string)mine["Lat"]), Coord((string)mine["Lon"]));
            }
            var list = new List<JObject>();
            foreach (JObject b in Arr("Businesses"))
            {
                var copy = (JObject)b.DeepClone();
                foreach (JObject l in (JArray)copy["Locations"])
                {
                    if (from != null)
                    {
                        var d = Delivery(l, from.Value.Lat, from.Value.Lon);
                        l["DistanceInMiles"] = d.Miles;
                        l["IsDeliveryAvailable"] = d.Available;
                    }
                }
                list.Add(copy);
            }
            return Ok(Page(list.OrderBy(b => b["Locations"].Min(l => (double?)l["DistanceInMiles"] ?? 0))));
        }

        IEnumerable<JObject> StoreItems(string businessId, bool deli = false) => Arr("MenuItems").Cast<JObject>().Where(i => Same((string)i["businessId"], businessId) && B(i, "Deli") == deli);

        static IEnumerable<JObject> PerGroup(IEnumerable<JObject> items, string key, int limit) => items.GroupBy(i => (string)i[key]).SelectMany(g => g.Take(limit));

        Reply Menu(Call c)
        {
            var b = Business(c.Args[0]);
            if (b == null)
            {
                return Fail("Store not found.");
            }
            var items = PerGroup(StoreItems(c.Args[0]), "menuSuperSectionId", int.Parse(c.Args[1])).Select(i => ItemView(i, c)).ToList();
            return Ok(new JObject { ["Id"] = b["Id"], ["Name"] = b["Name"], ["Description"] = b["Description"], ["ItemCount"] = items.Count, ["Items"] = new JArray(items) });
        }

        Reply Related(Call c)
        {
            var item = MenuItem(c.Args[1]);
            if (item == null)
            {
                return Fail("Item not found.");
            }
            var others = StoreItems(c.Args[0], B(item, "Deli")).Where(i => i != item).ToList();
            var same = others.Where(i => (string)i["menuSectionId"] == (string)item["menuSectionId"]).ToList();
            if (same.Count == 0)
            {
                same = others.Where(i => (string)i["menuSuperSectionId"] == (string)item["menuSuperSectionId"]).ToList();
            }
            return Ok(Page(same.Select(i => ItemView(i, c))));
        }

        Reply UpcSearch(Call c)
        {
            var upc = (S(c.Body, "Upc") ?? "").TrimStart('0');
            var store = S(c.Body, "ProductId");
            var found = Arr("MenuItems").Cast<JObject>().Where(i => upc.Length > 0 && ((string)i["upc"] ?? "").TrimStart('0') == upc && (string.IsNullOrEmpty(store) || Same((string)i["businessId"], store)));
            var list = found.Select(i => ItemView(i, c)).ToList();
            return Ok(Page(list), list.Count == 0 ? "No product has the code " + S(c.Body, "Upc") + "." : null);
        }

        /// <summary>
        /// Lower case without accents, for matching searches.
        /// </summary>
        static string Plain(string s)
        {
            var decomposed = (s ?? "").Normalize(NormalizationForm.FormD);
            return new string(decomposed.Where(ch => CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark).ToArray()).ToLowerInvariant();
        }

        static string SearchText(JObject i) => Plain(string.Join(" ", new[] { "brand", "itemName", "description", "SearchTerms", "menuSectionName", "menuSuperSectionName", "upc" }.Select(f => (string)i[f])));

        /// <summary>
        /// Filters a store's items by a MenuSearch body: search type, words, EBT, then sorts.
        /// </summary>
        List<JObject> Search(Call c, string store)
        {
            var s = c.Body as JObject ?? new JObject();
            var typeToken = s.GetValue("SearchType", StringComparison.OrdinalIgnoreCase);
            var type = typeToken == null ? "all" : typeToken.Type == JTokenType.Integer ? SearchTypes[(int)typeToken] : (string)typeToken;
            var me = c.User;
            var bought = me == null ? new HashSet<string>() : new HashSet<string>(MyOrders(c).SelectMany(o => o["Items"]).Select(i => (string)i["MenuItemId"]));
            Func<JObject, bool> keep = i => true;
            switch (type.ToLowerInvariant())
            {
                case "department": keep = i => Same((string)i["menuSuperSectionId"], S(s, "DepartmentId")); break;
                case "category": keep = i => Same((string)i["menuSectionId"], S(s, "CategoryId")); break;
                case "grouping": keep = i => Same((string)i["menuSectionName"], S(s, "SectionName")) || Same((string)i["menuSuperSectionId"], S(s, "DepartmentId")); break;
                case "favorites": keep = i => me != null && me["Favorites"].Any(f => (string)f == (string)i["objectId"]); break;
                case "wishlist": keep = i => me != null && me["Wishlist"].Any(f => (string)f == (string)i["objectId"]); break;
                case "mypantry":
                case "recentlybought":
                case "recentlyordered":
                case "pastpurchases":
                case "melrerel_previousorders": keep = i => bought.Contains((string)i["objectId"]); break;
                case "section": keep = i => Same((string)i["menuSectionId"], S(s, "CategoryId")); break;
                case "offers": keep = i => B(i, "hasactivepromo"); break;
                case "sponsored": keep = i => B(i, "IsSponsored"); break;
                case "winebot": keep = i => B(i, "WineBotRecommended"); break;
                case "madelocally": keep = i => B(i, "MadeLocally"); break;
                case "econocatalog":
                case "syvatorcatalog": keep = i => B(i, "SyvatorCatalog"); break;
                case "healthy": keep = i => B(i, "IsHealthy"); break;
                case "recentlyadded": keep = i => i["assignedAt"] != null && (DateTime)i["assignedAt"] > DateTime.UtcNow.AddMonths(-1); break;
                case "all":
                case "text":
                case "disconnected": break;
                default:
                    var flag = type.StartsWith("customDepartment", StringComparison.OrdinalIgnoreCase) ? "CustomBooleanProperty" + type.Substring(16) : "Is" + type;
                    keep = i => B(i, flag);
                    break;
            }
            var words = Plain(S(s, "SearchString")).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var ebt = B(s, "EbtFilter");
            var list = StoreItems(store).Where(keep).Where(i => words.All(w => SearchText(i).Contains(w)) && (!ebt || B(i, "isEBT"))).ToList();
            Func<JObject, decimal> price = i => D(i["itemPricings"]?.FirstOrDefault(), "price");
            switch ((int?)s.GetValue("Sort", StringComparison.OrdinalIgnoreCase) ?? 0)
            {
                case 1: list = list.OrderBy(i => (string)i["itemName"]).ToList(); break;
                case 2: list = list.OrderByDescending(i => (string)i["itemName"]).ToList(); break;
                case 3: list = list.OrderBy(price).ToList(); break;
                case 4: list = list.OrderByDescending(price).ToList(); break;
                case 5: list = list.OrderBy(i => (string)i["brand"]).ThenBy(i => (string)i["itemName"]).ToList(); break;
            }
            return list.Select(i => ItemView(i, c)).ToList();
        }

        Reply TimedSearch(Call c)
        {
            var watch = Stopwatch.StartNew();
            var page = Page(Search(c, c.Args[0]), int.Parse(c.Args[2]), int.Parse(c.Args[1]));
            return Ok(new JObject { ["Time"] = watch.Elapsed.TotalMilliseconds, ["Items"] = page["Results"] });
        }

        /// <summary>
        /// Item names and brands containing the typed term, those starting with it first.
        /// </summary>
        Reply Suggestions(Call c)
        {
            var term = Plain(S(c.Body, "searchTerm"));
            if (term.Length == 0)
            {
                return Ok(Page(new JArray()));
            }
            var names = StoreItems(c.Args[0]).Concat(StoreItems(c.Args[0], true)).SelectMany(i => new[] { (string)i["itemName"], (string)i["brand"] })
                .Where(n => n != null && Plain(n).Contains(term)).Distinct().OrderBy(n => Plain(n).StartsWith(term) ? 0 : 1).ThenBy(n => n).Take(8);
            return Ok(Page(names.Select(n => (JToken)n)));
        }

        Reply PaymentOptions(Call c)
        {
            var service = c.Args[1].ToLowerInvariant();
            var flag = service == "self-checkout" ? "AllowedInSelfCheckoutService" : service == "deli" ? "AllowedInDeliService" : "AllowedInRegularService";
            var options = Arr("PaymentOptions").Where(o => Same((string)o["LocationId"], c.Args[0]) && (service == "ebt" ? (int)o["PaymentType"] == 4 : B(o, flag)));
            return Ok(Page(options));
        }

        /// <summary>
        /// Service time slots for the next three days from the location's hours (store time,
        /// UTC-4): hourly for regular orders, every half hour for the deli, after prep time and the
        /// location's buffer; delivery slots carry the delivery cost to the chosen location.
        /// </summary>
        Reply Slots(Call c, bool deli)
        {
            var (business, location) = StoreLocation(c.Args[0]);
            if (location == null)
            {
                return Fail("Store location not found.");
            }
            var type = (int)D(c.Body, "orderType");
            var delivery = type == 1 || type == 7;
            var cost = 0m;
            if (delivery)
            {
                var target = UserList("Locations", c.UserId).FirstOrDefault(l => (string)l["Id"] == S(c.Body, "deliveryLocationId"));
                if (target == null)
                {
                    return Fail("Choose a delivery location.");
                }
                var d = Delivery(location, Coord((string)target["Lat"]), Coord((string)target["Lon"]));
                if (!d.Available)
                {
                    return Fail("This store does not deliver to " + (string)target["Name"] + ".");
                }
                cost = d.Cost;
            }
            var now = DateTime.SpecifyKind(DateTime.UtcNow.AddHours(-4), DateTimeKind.Unspecified);
            var buffer = deli ? 0 : (int)D(location, delivery ? "DeliveryBuffer" : "PickupBuffer");
            var earliest = now.AddHours((double)D(c.Body, "prepTime") + buffer);
            var step = TimeSpan.FromMinutes(deli ? 30 : 60);
            var days = new JArray();
            for (int d = 0; d < 3; d++)
            {
                var day = now.Date.AddDays(d);
                var hours = location["Hours"].FirstOrDefault(h => (int)h["WeekDay"] == (int)day.DayOfWeek);
                if (hours == null)
                {
                    continue;
                }
                var times = new JArray();
                var close = day + TimeSpan.Parse((string)hours["CloseHour"], CultureInfo.InvariantCulture);
                for (var t = day + TimeSpan.Parse((string)hours["OpenHour"], CultureInfo.InvariantCulture); t + step <= close; t += step)
                {
                    if (t >= earliest)
                    {
                        times.Add(new JObject { ["Time"] = Utc(t), ["EndTime"] = Utc(t + step), ["AdditionalCost"] = 0, ["IsAvailable"] = true, ["ActualCost"] = cost });
                    }
                }
                if (times.Count > 0)
                {
                    days.Add(new JObject { ["Date"] = day, ["Times"] = times });
                }
            }
            return Ok(Page(days));
        }

        Reply Claim(Call c, string kind)
        {
            var order = OrderFor(c, S(c.Body, "OrderId"));
            if (order == null)
            {
                return Fail("Order not found.");
            }
            var id = NewId("claim");
            Arr("Claims").Add(new JObject { ["Id"] = id, ["Kind"] = kind, ["OrderId"] = order["Id"], ["CustomerId"] = c.UserId, ["Details"] = S(c.Body, "Details"), ["Date"] = DateTime.UtcNow });
            order["CanSubmitClaim"] = false;
            return Ok(null, "Claim " + id + " received for order " + (string)order["ConfirmationCode"] + ". The store will contact you.");
        }

        // ---- cart, coupons and orders ----

        Reply CartAdd(Call c)
        {
            var item = MenuItem(S(c.Body, "MenuItemId"));
            if (item == null || !Same((string)item["businessId"], c.Args[0]))
            {
                return Fail("Item not found in this store.");
            }
            if (!B(item, "isAvailable"))
            {
                return Fail((string)item["itemName"] + " is out of stock.");
            }
            var cart = Arr("CloudCart");
            var entry = cart.FirstOrDefault(x => (string)x["CustomerId"] == c.UserId && (string)x["MenuItemId"] == (string)item["objectId"]);
            if (entry == null)
            {
                entry = new JObject { ["Id"] = NewId("cc"), ["MenuItemId"] = item["objectId"], ["Amount"] = 0m, ["CustomerId"] = c.UserId, ["BusinessId"] = item["businessId"], ["CreatedAt"] = DateTime.UtcNow };
                cart.Add(entry);
            }
            entry["Amount"] = D(entry, "Amount") + D(c.Body, "Amount");
            return Ok(null, (string)item["itemName"] + " added.");
        }

        Reply CartRemove(Call c)
        {
            var entry = Arr("CloudCart").FirstOrDefault(x => (string)x["CustomerId"] == c.UserId && Same((string)x["MenuItemId"], c.Args[0]));
            if (entry == null)
            {
                return Fail("That item is not in the cart.");
            }
            var step = D(MenuItem(c.Args[0]), "step_amount");
            var left = D(entry, "Amount") - (step > 0 ? step : 1);
            if (Same(c.Args[1], "true") || left <= 0)
            {
                entry.Remove();
            }
            else
            {
                entry["Amount"] = left;
            }
            return Ok(null, "Cart updated.");
        }

        Reply CartClear(Call c)
        {
            var mine = Arr("CloudCart").Where(x => (string)x["CustomerId"] == c.UserId).ToList();
            mine.ForEach(x => x.Remove());
            return Ok(null, mine.Count + " item(s) removed from the cart.");
        }

        Reply Coupon(Call c)
        {
            var coupon = Arr("Coupons").FirstOrDefault(x => Same((string)x["Code"], c.Args[0]));
            if (coupon == null)
            {
                return Fail("The coupon " + c.Args[0] + " does not exist.");
            }
            var view = (JObject)coupon.DeepClone();
            view.Remove("ExpirationDate");
            view.Remove("RedeemedBy");
            view["IsExpired"] = (DateTime)coupon["ExpirationDate"] < DateTime.UtcNow;
            view["IsRedeemed"] = coupon["RedeemedBy"].Any(u => (string)u == c.UserId);
            view["IsValid"] = !(bool)view["IsExpired"] && !(bool)view["IsRedeemed"];
            return Ok(view);
        }

        /// <summary>
        /// Names of the NewOrder's items that are unknown or out of stock.
        /// </summary>
        Reply Outs(Call c)
        {
            var outs = new JArray();
            foreach (var line in (JArray)(c.Body as JObject)?.GetValue("Items", StringComparison.OrdinalIgnoreCase) ?? new JArray())
            {
                var item = MenuItem(S(line, "ItemId"));
                if (item == null || !B(item, "isAvailable"))
                {
                    outs.Add(S(line, "Name") ?? (string)item?["itemName"] ?? S(line, "ItemId"));
                }
            }
            return Ok(Page(outs), outs.Count == 0 ? "All items are available." : null);
        }

        IEnumerable<JObject> MyOrders(Call c) => Arr("Orders").Cast<JObject>().Where(o => (string)o["CustomerId"] == c.UserId);

        Reply OrderHistory(Call c)
        {
            var query = Plain(S(c.Body, "Query"));
            var list = MyOrders(c).Where(o => query.Length == 0 || Plain((string)o["ConfirmationCode"] + " " + (string)o["BusinessName"] + " " + string.Join(" ", o["Items"].Select(i => (string)i["Name"]))).Contains(query))
                .OrderByDescending(o => (DateTime)o["Date"]);
            var size = (int)D(c.Body, "Size");
            return Ok(Page(list, (int)D(c.Body, "Page"), size > 0 ? size : 10));
        }

        Reply Checks(Call c)
        {
            var order = OrderFor(c, c.Args[0]);
            if (order == null)
            {
                return Fail("Order not found.");
            }
            var items = order["Items"].ToList();
            return Ok(new JObject { ["AllowEbt"] = items.Any(i => B(i, "isEBT")), ["CheckId"] = items.Any(i => B(i, "RequiresId") || B(i, "IsAlcoholicBeverage")) });
        }

        /// <summary>
        /// Keeps the Can* flags in line with the order's status.
        /// </summary>
        static void Flags(JObject order)
        {
            var s = Status(order);
            var open = s == Placed || s == Accepted || s == 22 || s == PendingEbtPayment || s == 27 || s == PendingPayment || s == WaitingForPayment;
            order["CanCancelOrder"] = open;
            order["CanChangePaymentMethod"] = open;
            if (!Completed(s))
            {
                order["CanSubmitClaim"] = false;
            }
        }

        void AddTransaction(JObject order, decimal amount, int type, string details)
        {
            if (order["Transactions"] == null)
            {
                order["Transactions"] = new JArray();
            }
            ((JArray)order["Transactions"]).Add(new JObject
            {
                ["Amount"] = amount,
                ["SubTotal"] = order["ProductsTotal"],
                ["Total"] = amount,
                ["Result"] = 0,
                ["Type"] = type,
                ["Date"] = DateTime.UtcNow,
                ["BusinessName"] = order["BusinessName"],
                ["FormattedDetails"] = details
            });
        }

        /// <summary>
        /// Applies the payment fields of an ApprovalObject to an order.
        /// </summary>
        void ApplyPayment(Call c, JObject order)
        {
            var b = c.Body;
            order["PaymentType"] = (int)D(b, "PaymentType");
            if (S(b, "PaymentOptionId") != null)
            {
                order["PaymentOptionId"] = S(b, "PaymentOptionId");
            }
            var card = UserList("Cards", (string)order["CustomerId"]).FirstOrDefault(x => (string)x["Id"] == S(b, "CardId"));
            if (card != null)
            {
                order["CardId"] = card["Id"];
                order["PaymentName"] = card["Nickname"];
            }
        }

        /// <summary>
        /// PUT orders: a status change (e.g. a cancel), a payment method change or a payment return.
        /// </summary>
        Reply UpdateOrder(Call c)
        {
            var order = OrderFor(c, S(c.Body, "OrderId")) ?? OrderFor(c, S(c.Body, "ConfirmationCode"));
            if (order == null)
            {
                return Fail("Order not found.", 404);
            }
            var status = (int)D(c.Body, "Status");
            if (!IsStaff(c.User) && !B(order, "CanChangePaymentMethod"))
            {
                return Fail("Order " + (string)order["ConfirmationCode"] + " can no longer be changed.", 409);
            }
            ApplyPayment(c, order);
            order["Status"] = status;
            order["Reason"] = (int)D(c.Body, "Reason");
            order["ReasonComment"] = S(c.Body, "ReasonComment");
            if (!string.IsNullOrEmpty(S(c.Body, "TransactionId")) || !string.IsNullOrEmpty(S(c.Body, "ReferenceNumber")))
            {
                AddTransaction(order, D(order, "OrderTotal"), (int)order["PaymentType"], "Reference " + (S(c.Body, "ReferenceNumber") ?? S(c.Body, "TransactionId")));
            }
            Flags(order);
            return Ok(order, "Order " + (string)order["ConfirmationCode"] + " updated.");
        }

        Reply RenameOrder(Call c)
        {
            var order = OrderFor(c, S(c.Body, "OrderId")) ?? OrderFor(c, S(c.Body, "ConfirmationCode"));
            if (order == null)
            {
                return Fail("Order not found.", 404);
            }
            if (string.IsNullOrWhiteSpace(S(c.Body, "FriendlyName")))
            {
                return Fail("Give the order a name.", 400);
            }
            order["FriendlyName"] = S(c.Body, "FriendlyName");
            return Ok(order, "Order renamed.");
        }

        Reply Reorder(Call c)
        {
            var order = OrderFor(c, c.Args[0]);
            if (order == null)
            {
                return Fail("Order not found.");
            }
            var items = order["Items"].Select(i => MenuItem((string)i["MenuItemId"])).Where(i => i != null && B(i, "isAvailable") && Same((string)i["businessId"], (string)order["BusinessId"])).Distinct();
            return Ok(Page(items.Select(i => ItemView(i, c))));
        }

        Reply CardIdImage(Call c)
        {
            var order = OrderFor(c, c.Args[0]);
            if (order == null)
            {
                return Fail("Order not found.");
            }
            order["CardholderName"] = S(c.Body, "nameOnCard");
            order["IdImageUrl"] = S(c.Body, "imageUrl");
            order["RequireIdImage"] = false;
            return Ok(null, "ID received.");
        }

        Reply PendingFeedback(Call c)
        {
            var list = MyOrders(c).Where(o => Completed(Status(o)) && !B(o, "IsFeedbackSubmitted") && (DateTime)o["Date"] > DateTime.UtcNow.AddDays(-30))
                .OrderByDescending(o => (DateTime)o["Date"]);
            return Ok(Page(list));
        }

        /// <summary>
        /// orders/feedback: a rating and comment on one of the caller's completed orders, once per order.
        /// </summary>
        Reply OrderFeedback(Call c)
        {
            var order = Order(S(c.Body, "OrderId") ?? "");
            if (order == null || (string)order["CustomerId"] != c.UserId)
            {
                return Fail("Order not found.");
            }
            var code = (string)order["ConfirmationCode"];
            if (!Completed(Status(order)))
            {
                return Fail("Order " + code + " is not completed yet.");
            }
            if (B(order, "IsFeedbackSubmitted"))
            {
                return Fail("Feedback on order " + code + " was already sent.");
            }
            if (string.IsNullOrWhiteSpace(S(c.Body, "Comment")))
            {
                return Fail("Please write a comment about order " + code + ".");
            }
            order["IsFeedbackSubmitted"] = true;
            order["Feedback"] = new JObject { ["Rating"] = (int)D(c.Body, "Rating"), ["Comment"] = S(c.Body, "Comment"), ["Date"] = DateTime.UtcNow };
            return Ok(null, "Thank you! Your feedback on order " + code + " was sent.");
        }

        /// <summary>
        /// A lane QR scan: the items rung up at the lane become the customer's order, waiting for payment
        /// (an EatIn order pending payment, which the app's home screen sends to its self checkout).
        /// </summary>
        Reply LaneCheckout(Call c)
        {
            const int EatIn = 2;
            if (c.Args[1] != c.UserId)
            {
                return Fail("This code belongs to another customer.");
            }
            // The app sends the lane code's query as scanned ("lid=LANE").
            var laneId = c.Args[0].StartsWith("lid=", StringComparison.OrdinalIgnoreCase) ? c.Args[0].Substring(4) : c.Args[0];
            var lane = Arr("Lanes").FirstOrDefault(l => Same((string)l["LaneId"], laneId));
            if (lane == null || !lane["Items"].Any())
            {
                return Fail(lane == null ? "Unknown checkout lane." : "Nothing has been scanned at this lane yet.");
            }
            var business = Business((string)lane["BusinessId"]);
            var items = new JArray();
            decimal products = 0, tax = 0;
            foreach (var line in lane["Items"])
            {
                var item = MenuItem((string)line["MenuItemId"]);
                var price = D(item["itemPricings"][0], "price");
                var amount = D(line, "Amount");
                var extended = Math.Round(price * amount, 2);
                products += extended;
                tax += Math.Round(extended * (D(item, "StateTaxPct") + D(item, "MunTaxPct")), 2);
                items.Add(new JObject
                {
                    ["Id"] = NewId("oi"), ["MenuItemId"] = item["objectId"], ["Name"] = item["itemName"], ["Brand"] = item["brand"], ["Amount"] = amount,
                    ["Price"] = price, ["ExtendedPrice"] = extended, ["isEBT"] = B(item, "isEBT"), ["RequiresId"] = B(item, "RequiresId"),
                    ["IsAlcoholicBeverage"] = B(item, "IsAlcoholicBeverage")
                });
            }
            var profile = c.User["Profile"];
            var order = new JObject
            {
                ["Id"] = NewId("o"), ["ConfirmationCode"] = NewToken().Substring(0, 6).ToUpperInvariant(), ["CustomerId"] = c.UserId,
                ["CustomerName"] = (string)profile["FirstName"] + " " + (string)profile["LastName"], ["BusinessId"] = business["Id"],
                ["BusinessName"] = business["Name"], ["LocationId"] = lane["LocationId"], ["Status"] = PendingPayment, ["Type"] = EatIn,
                ["PaymentType"] = 15, ["Date"] = DateTime.UtcNow, ["DesiredDateTime"] = DateTime.UtcNow, ["ProductsTotal"] = products, ["TaxTotal"] = tax,
                ["DeliveryTotal"] = 0, ["OrderTotal"] = products + tax, ["RequiresPaymentCompletion"] = true, ["Items"] = items
            };
            Flags(order);
            Arr("Orders").Add(order);
            lane["Items"] = new JArray();
            Notify(c.UserId, "Your self-checkout order " + (string)order["ConfirmationCode"] + " is ready to pay.", 3, "order/" + (string)order["Id"]);
            return Ok(null, "Self-checkout order " + (string)order["Id"] + " is ready to pay.");
        }

        Reply CompletePayment(Call c)
        {
            var order = OrderFor(c, S(c.Body, "OrderId")) ?? OrderFor(c, S(c.Body, "ConfirmationCode"));
            if (order == null)
            {
                return Fail("Order not found.", 404);
            }
            if (!B(order, "RequiresPaymentCompletion"))
            {
                return Fail("Order " + (string)order["ConfirmationCode"] + " is already paid.", 409);
            }
            ApplyPayment(c, order);
            AddTransaction(order, D(order, "OrderTotal"), (int)order["PaymentType"], "Reference " + (S(c.Body, "ReferenceNumber") ?? S(c.Body, "TransactionId") ?? "app"));
            order["RequiresPaymentCompletion"] = false;
            order["Status"] = CustomerPickedUp;
            order["ActualTime"] = DateTime.UtcNow;
            Flags(order);
            return Ok(order, "Payment received. Thank you!");
        }

        /// <summary>
        /// Pickup-station check-in: the customer's pickup order that is being prepared or ready
        /// (at the station's location when the station id is one) now waits for the customer.
        /// </summary>
        Reply StationCheckIn(Call c, bool popup)
        {
            if (c.Args[1] != c.UserId && !IsStaff(c.User))
            {
                return Fail("This code belongs to another customer.");
            }
            var order = Arr("Orders").Cast<JObject>().Where(o => (string)o["CustomerId"] == c.Args[1] && ((int)o["Type"] == 0 || (int)o["Type"] == 6)
                && new[] { Placed, Accepted, Ready, PickingStarted, 17 }.Contains(Status(o))
                && (StoreLocation(c.Args[0]).Location == null || Same((string)o["LocationId"], c.Args[0]))).OrderByDescending(o => (DateTime)o["Date"]).FirstOrDefault();
            if (order == null)
            {
                return Fail("No pickup order is waiting for you here.");
            }
            order["Status"] = WaitingForCustomer;
            Flags(order);
            var text = "Order " + (string)order["ConfirmationCode"] + " will be brought out to you shortly.";
            if (!popup)
            {
                return Ok(null, text);
            }
            return Ok(new JObject { ["Title"] = "You're checked in", ["Description"] = text, ["ButtonText"] = "OK", ["IsHtmlBody"] = false, ["Opacity"] = 0.8 });
        }

        // ---- staff ----

        Reply SetOrderField(Call c, string field, string value)
        {
            var order = Order(c.Args[0]);
            if (order == null || string.IsNullOrEmpty(value))
            {
                return Fail(order == null ? "Order not found." : "A URL is required.");
            }
            order[field] = value;
            return Ok(null, "Saved.");
        }

        /// <summary>
        /// Remembers how the delivery fee of the next EBT order this staff member completes was paid.
        /// </summary>
        Reply DeliveryPaymentMark(Call c)
        {
            var type = int.Parse(c.Args[0]);
            if (type < 0 || type > 2)
            {
                return Fail("Unknown delivery payment type.");
            }
            c.User["PendingDeliveryPayment"] = type;
            return Ok(null, "Delivery payment noted.");
        }

        Reply CompleteEbt(Call c)
        {
            var order = Order(c.Args[0]);
            if (order == null || (int)order["PaymentType"] != 4)
            {
                return Fail("EBT order not found.");
            }
            if (B(order, "EBTPaymentCompleted"))
            {
                return Fail("The EBT payment of this order is already complete.");
            }
            var delivery = D(order, "DeliveryTotal");
            AddTransaction(order, D(order, "OrderTotal") - delivery - D(order, "ProcessingFee") - D(order, "DonationAmount"), 4, "EBT");
            if (c.User["PendingDeliveryPayment"] != null && delivery > 0)
            {
                var mark = (int)c.User["PendingDeliveryPayment"];
                AddTransaction(order, delivery, mark == 0 ? 7 : mark == 1 ? 2 : 3, "Delivery fee");
                c.User.Remove("PendingDeliveryPayment");
            }
            order["EBTPaymentCompleted"] = true;
            if (Status(order) == PendingEbtPayment)
            {
                order["Status"] = Accepted;
            }
            Flags(order);
            return Ok(null, "EBT payment completed.");
        }

        Reply DeliAlert(Call c)
        {
            var order = Order(c.Args[0]);
            if (order == null)
            {
                return Fail("Order not found.");
            }
            order["Status"] = Ready;
            Flags(order);
            Notify((string)order["CustomerId"], "Your deli order " + (string)order["ConfirmationCode"] + " is ready.", 2, "order/" + (string)order["Id"]);
            return Ok(null, "The customer was notified.");
        }

        Reply PendingDeliveries(Call c)
        {
            var list = Arr("Orders").Cast<JObject>().Where(o => ((int)o["Type"] == 1 || (int)o["Type"] == 7) && IsActive(Status(o))).Select(o => new JObject
            {
                ["Id"] = o["Id"],
                ["Date"] = o["Date"],
                ["BusinessName"] = o["BusinessName"],
                ["ConfirmationCode"] = o["ConfirmationCode"],
                ["CustomerName"] = o["CustomerName"],
                ["CustomerPic"] = UserById((string)o["CustomerId"])?["Profile"]["Avatar"],
                ["DesiredDateTime"] = o["DesiredDateTime"],
                ["OrderStatus"] = o["Status"]
            });
            return Ok(Page(list));
        }

        Reply Signature(Call c)
        {
            var order = Order(c.Args[0]);
            if (order == null || string.IsNullOrEmpty(S(c.Body, "url")))
            {
                return Fail(order == null ? "Order not found." : "A URL is required.");
            }
            order["SignatureUrl"] = S(c.Body, "url");
            order["Status"] = Delivered;
            order["ActualTime"] = DateTime.UtcNow;
            Flags(order);
            return Ok(null, "Delivery completed.");
        }

        Reply PickerOrders(Call c)
        {
            var list = Arr("Orders").Cast<JObject>().Where(o => Same((string)o["BusinessId"], c.Args[0]) && new[] { Placed, Accepted, PickingStarted }.Contains(Status(o)))
                .OrderBy(o => (DateTime)o["Date"]);
            return Ok(Page(list, int.Parse(c.Args[2]), int.Parse(c.Args[1])));
        }

        // ---- analytics ----

        /// <summary>
        /// Orders of a store (business or location id), or of all stores when the id is empty.
        /// </summary>
        IEnumerable<JObject> StoreOrders(string store) => Arr("Orders").Cast<JObject>().Where(o => string.IsNullOrEmpty(store) || Same((string)o["BusinessId"], store) || Same((string)o["LocationId"], store));

        /// <summary>
        /// Sales: every order that was not cancelled, returned or left in a cart.
        /// </summary>
        IEnumerable<JObject> Sales(string store, DateTime from, DateTime to) => StoreOrders(store).Where(o => IsActive(Status(o)) || Completed(Status(o))).Where(o => (DateTime)o["Date"] >= from && (DateTime)o["Date"] < to);

        static decimal Total(IEnumerable<JObject> orders) => orders.Sum(o => D(o, "OrderTotal"));

        static decimal Growth(decimal current, decimal last) => last == 0 ? (current > 0 ? 100 : 0) : Math.Round((current - last) / last * 100, 2);

        /// <summary>
        /// Fills the two periods of a comparison into the MoMObject fields.
        /// </summary>
        JObject Compare(string store, JObject into, DateTime start1, DateTime end1, DateTime start, DateTime end)
        {
            var current = Sales(store, start1, end1).ToList();
            var last = Sales(store, start, end).ToList();
            into["StartDate1"] = start1;
            into["EndDate1"] = end1;
            into["CurrentMonthSales"] = Total(current);
            into["CurrentMonthOrderCount"] = current.Count;
            into["StartDate"] = start;
            into["EndDate"] = end;
            into["LastMonthSales"] = Total(last);
            into["LastMonthOrderCount"] = last.Count;
            into["Growth"] = Growth(Total(current), Total(last));
            return into;
        }

        /// <summary>
        /// Rolling 30 days against the 30 before (the WoW reply and part of MoM).
        /// </summary>
        JObject Rolling(string store, JObject into)
        {
            var now = DateTime.UtcNow;
            var current = Sales(store, now.AddDays(-30), now.AddSeconds(1)).ToList();
            var last = Sales(store, now.AddDays(-60), now.AddDays(-30)).ToList();
            into["RollingCurrentMonthStartDate"] = now.AddDays(-30);
            into["RollingCurrentMonthEndDate"] = now;
            into["RollingCurrentMonthSales"] = Total(current);
            into["RollingCurrentMonthCount"] = current.Count;
            into["RollingLastMonthStartDate"] = now.AddDays(-60);
            into["RollingLastMonthEndDate"] = now.AddDays(-30);
            into["RollingLastMonthSales"] = Total(last);
            into["RollingLastMonthCount"] = last.Count;
            into["RollingMoMGrowth"] = Growth(Total(current), Total(last));
            return into;
        }

        /// <summary>
        /// This calendar month against the last, plus today, yesterday, pending and rolling figures.
        /// </summary>
        JObject MoM(string store)
        {
            var now = DateTime.UtcNow;
            var month = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc);
            var result = Compare(store, new JObject(), month, now.AddSeconds(1), month.AddMonths(-1), month);
            var today = Sales(store, now.Date, now.AddSeconds(1)).ToList();
            var yesterday = Sales(store, now.Date.AddDays(-1), now.Date).ToList();
            var pending = StoreOrders(store).Where(o => IsActive(Status(o))).ToList();
            result["TodaySales"] = Total(today);
            result["TodaySalesCount"] = today.Count;
            result["YesterdaySales"] = Total(yesterday);
            result["YesterdaySalesCount"] = yesterday.Count;
            result["pendingSales"] = Total(pending);
            result["PendingSalesCount"] = pending.Count;
            return Rolling(store, result);
        }

        /// <summary>
        /// This year to date against the same span last year.
        /// </summary>
        JObject YearMoM(string store)
        {
            var now = DateTime.UtcNow;
            var year = new DateTime(now.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Compare(store, new JObject(), year, now.AddSeconds(1), year.AddYears(-1), now.AddYears(-1));
        }

        Reply Ytd(Call c)
        {
            var now = DateTime.UtcNow;
            var start = new DateTime(now.Year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var sales = Sales(c.Args[0], start, now.AddSeconds(1)).ToList();
            var genders = sales.Select(o => (int?)UserById((string)o["CustomerId"])?["Profile"]["Gender"] ?? 2).ToList();
            var pickup = sales.Where(o => (int)o["Type"] != 1 && (int)o["Type"] != 7).ToList();
            var delivery = sales.Where(o => (int)o["Type"] == 1 || (int)o["Type"] == 7).ToList();
            return Ok(new JObject
            {
                ["StartDate"] = start,
                ["EndDate"] = now,
                ["YtdSales"] = Total(sales),
                ["YtdCount"] = sales.Count,
                ["MaleGenderCount"] = genders.Count(g => g == 0),
                ["FemaleGenderCount"] = genders.Count(g => g == 1),
                ["UnkownGenderCount"] = genders.Count(g => g != 0 && g != 1),
                ["PickupAverage"] = pickup.Count == 0 ? 0 : Math.Round(Total(pickup) / pickup.Count, 2),
                ["DeliveryAverage"] = delivery.Count == 0 ? 0 : Math.Round(Total(delivery) / delivery.Count, 2)
            });
        }

        /// <summary>
        /// Catalog counts of a store (business or location id; all stores when empty).
        /// </summary>
        JObject Catalog(string store, JObject into)
        {
            var business = StoreLocation(store).Business?["Id"]?.ToString() ?? store;
            var items = Arr("MenuItems").Cast<JObject>().Where(i => string.IsNullOrEmpty(business) || Same((string)i["businessId"], business)).ToList();
            into["TotalProducts"] = items.Count;
            into["TotalVisibleProducts"] = items.Count(i => B(i, "isAvailable") && D(i["itemPricings"].FirstOrDefault(), "price") > 0);
            into["TotalUnavailableProducts"] = items.Count(i => !B(i, "isAvailable"));
            return into;
        }

        /// <summary>
        /// Best sellers by sales over every sale, with the catalog counts.
        /// </summary>
        Reply TopProducts(Call c)
        {
            var lines = StoreOrders(c.Args[0]).Where(o => IsActive(Status(o)) || Completed(Status(o))).SelectMany(o => o["Items"]);
            var top = lines.GroupBy(l => (string)l["MenuItemId"]).Select(g =>
            {
                var item = MenuItem(g.Key);
                return new JObject
                {
                    ["Name"] = item?["itemName"] ?? g.First()["Name"],
                    ["Brand"] = item?["brand"] ?? g.First()["Brand"],
                    ["Description"] = item?["description"],
                    ["ImageUrl"] = item?["imageUrl"],
                    ["count"] = (int)Math.Ceiling(g.Sum(l => D(l, "Amount"))),
                    ["Sales"] = g.Sum(l => D(l, "ExtendedPrice"))
                };
            }).OrderByDescending(t => (decimal)t["Sales"]).Take(10);
            return Ok(Catalog(c.Args[0], new JObject { ["TopProducts"] = new JArray(top) }));
        }

        IEnumerable<JObject> Today(string store) => StoreOrders(store).Where(o => (DateTime)o["Date"] >= DateTime.UtcNow.Date);

        Reply TodayOrders(Call c)
        {
            var today = Today(c.Args[0]).ToList();
            return Ok(new JObject { ["Active"] = new JArray(today.Where(o => IsActive(Status(o)))), ["Completed"] = new JArray(today.Where(o => Completed(Status(o)))) });
        }

        /// <summary>
        /// Perishable items the user bought in the last 30 days, with their expiry by shelf life.
        /// </summary>
        Reply Perishables(Call c)
        {
            var list = new List<JObject>();
            foreach (var order in MyOrders(c).Where(o => !Cancelled(Status(o)) && (DateTime)o["Date"] > DateTime.UtcNow.AddDays(-30)))
            {
                foreach (var line in order["Items"])
                {
                    var item = MenuItem((string)line["MenuItemId"]);
                    if (item == null || !B(item, "ispPrishable"))
                    {
                        continue;
                    }
                    var bought = (DateTime)order["Date"];
                    list.Add(new JObject
                    {
                        ["ItemId"] = item["objectId"], ["Brand"] = item["brand"], ["Name"] = item["itemName"], ["Description"] = item["description"],
                        ["ItemImage"] = item["imageUrl"], ["PurchaseDate"] = bought, ["ExpirationDate"] = bought.AddDays((double)D(item, "ShelfLifeDays")), ["Item"] = ItemView(item, c)
                    });
                }
            }
            return Ok(Page(list.OrderBy(p => (DateTime)p["ExpirationDate"])));
        }
    }
}
