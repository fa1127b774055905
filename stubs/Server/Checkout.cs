// Stand-in for the CaldeTo backend API: POST orders, which turns the app's NewOrder into a stored order
// (prices, add-ons and taxes from the store's menu, delivery cost from the customer's location, coupon,
// rewards and donation) and empties the customer's cloud cart.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public sealed partial class BackendServer
    {
        /// <summary>
        /// A store time (UTC-4) as UTC, the way the app reads service times.
        /// </summary>
        static DateTime Utc(DateTime storeTime) => DateTime.SpecifyKind(storeTime.AddHours(4), DateTimeKind.Utc);

        Reply CreateOrder(Call c)
        {
            var body = c.Body as JObject;
            var (business, location) = StoreLocation(S(body, "LocationId"));
            if (location == null || !Same((string)business["Id"], S(body, "BusinessId")))
            {
                return Fail("Store location not found.");
            }
            if (!B(location, "IsAcceptingOrders"))
            {
                return Fail((string)business["Name"] + " is not taking orders now.");
            }
            var lines = body.GetValue("Items", StringComparison.OrdinalIgnoreCase) as JArray;
            if (lines == null || lines.Count == 0)
            {
                return Fail("The order has no items.");
            }

            var type = (int)D(body, "Type");
            var items = new JArray();
            decimal products = 0, municipal = 0, state = 0;
            foreach (var line in lines)
            {
                var item = MenuItem(S(line, "ItemId"));
                if (item == null || !Same((string)item["businessId"], (string)business["Id"]))
                {
                    return Fail("Item not found in this store.");
                }
                if (!B(item, "isAvailable"))
                {
                    return Fail((string)item["itemName"] + " is out of stock.");
                }
                var amount = D(line, "Amount");
                if (amount <= 0)
                {
                    return Fail("Each item needs an amount.");
                }

                // Add-ons are priced from the item's own paid options, by name.
                var addOns = new JArray();
                decimal addOnsEach = 0;
                foreach (var a in (line as JObject)?.GetValue("AddOns", StringComparison.OrdinalIgnoreCase) as JArray ?? new JArray())
                {
                    var option = (item["paidOptionsList"] ?? new JArray()).SelectMany(g => g["optionItems"]).FirstOrDefault(o => Same((string)o["name"], S(a, "Name")));
                    if (option == null)
                    {
                        return Fail(S(a, "Name") + " is not an option of " + (string)item["itemName"] + ".");
                    }
                    var each = D(a, "Amount") > 0 ? D(a, "Amount") : 1;
                    addOnsEach += D(option, "price") * each;
                    addOns.Add(new JObject { ["Name"] = option["name"], ["Price"] = option["price"], ["Amount"] = each, ["Type"] = 2 });
                }

                var price = D(item["itemPricings"][0], "price");
                var extended = Math.Round(amount * price + addOnsEach * amount, 2, MidpointRounding.AwayFromZero);
                products += extended;

                // applicableTax: 1 municipal, 2 state, 3 both; the rates are fractions.
                var rule = (int)D(item, "applicableTax");
                var itemMunicipal = rule == 1 || rule == 3 ? Math.Round(extended * D(item, "MunTaxPct"), 2, MidpointRounding.AwayFromZero) : 0;
                var itemState = rule == 2 || rule == 3 ? Math.Round(extended * D(item, "StateTaxPct"), 2, MidpointRounding.AwayFromZero) : 0;
                municipal += itemMunicipal;
                state += itemState;

                items.Add(new JObject
                {
                    ["Id"] = NewId("oi"), ["MenuItemId"] = item["objectId"], ["Name"] = item["itemName"], ["Brand"] = item["brand"], ["Amount"] = amount,
                    ["Price"] = price, ["ExtendedPrice"] = extended, ["MunicipalTax"] = itemMunicipal, ["StateTax"] = itemState, ["TaxRule"] = rule,
                    ["isEBT"] = B(item, "isEBT"), ["RequiresId"] = B(item, "RequiresId"), ["IsAlcoholicBeverage"] = B(item, "IsAlcoholicBeverage"),
                    ["HasRandomWeight"] = B(item, "randomWeight"), ["SpecialInstruction"] = S(line, "SpecialInstruction"), ["AddOns"] = addOns
                });
            }

            // Delivery: cost from the store location to the customer's chosen location.
            decimal delivery = 0;
            JToken target = null;
            if (type == 1 || type == 7)
            {
                target = UserList("Locations", c.UserId).FirstOrDefault(l => (string)l["Id"] == S(body, "DeliveryLocationId"));
                if (target == null)
                {
                    return Fail("Choose a delivery location.");
                }
                var d = Delivery(location, Coord((string)target["Lat"]), Coord((string)target["Lon"]));
                if (!d.Available)
                {
                    return Fail("This store does not deliver to " + (string)target["Name"] + ".");
                }
                delivery = d.Cost;
            }

            // Coupon: CouponType 0 free delivery, 1 delivery, 8 percent off; any other takes its value off.
            decimal discount = 0;
            JToken coupon = null;
            var code = S(body, "PromoCode");
            if (!string.IsNullOrEmpty(code))
            {
                coupon = Arr("Coupons").FirstOrDefault(x => Same((string)x["Code"], code));
                if (coupon == null || (DateTime)coupon["ExpirationDate"] < DateTime.UtcNow || coupon["RedeemedBy"].Any(u => (string)u == c.UserId))
                {
                    return Fail("The coupon " + code + " is not valid.");
                }
                if (!string.IsNullOrEmpty((string)coupon["BusinessId"]) && !Same((string)coupon["BusinessId"], (string)business["Id"]))
                {
                    return Fail("The coupon " + code + " belongs to another store.");
                }
                if (D(coupon, "MinimumAmount") > products)
                {
                    return Fail("The coupon " + code + " needs an order of " + D(coupon, "MinimumAmount").ToString("C") + ".");
                }
                var couponType = (int)D(coupon, "Type");
                var value = D(coupon, "Value");
                discount = couponType == 8 ? Math.Round(products * value / 100, 2, MidpointRounding.AwayFromZero)
                    : couponType == 0 ? delivery
                    : couponType == 1 ? Math.Min(value, delivery)
                    : Math.Min(value, products);
            }

            var profile = c.User["Profile"];
            var rewards = D(body, "RewardsAmount");
            if (rewards > D(profile, "RewardsBalance"))
            {
                return Fail("Your rewards balance is " + D(profile, "RewardsBalance").ToString("C") + ".");
            }

            var card = UserList("Cards", c.UserId).FirstOrDefault(x => (string)x["Id"] == S(body, "CardId"));
            var donation = D(body, "DonationAmount");
            var total = Math.Max(0, products + municipal + state + delivery - discount - rewards) + donation;
            var order = new JObject
            {
                ["Id"] = NewId("o"), ["ConfirmationCode"] = NewToken().Substring(0, 6).ToUpperInvariant(), ["CustomerId"] = c.UserId,
                ["CustomerName"] = (string)profile["FirstName"] + " " + (string)profile["LastName"], ["CustomerPhone"] = profile["PhoneNumber"],
                ["BusinessId"] = business["Id"], ["BusinessName"] = business["Name"], ["LocationId"] = location["Id"], ["Status"] = Placed, ["Type"] = type,
                ["PaymentType"] = (int)D(body, "PaymentType"), ["CardId"] = card?["Id"], ["PaymentName"] = card?["Nickname"],
                ["Date"] = DateTime.UtcNow, ["DesiredDateTime"] = body.GetValue("DesiredDateTime", StringComparison.OrdinalIgnoreCase),
                ["CustomerLocationId"] = target?["Id"], ["CustomerLocationName"] = target?["Name"], ["SpecialInstruction"] = S(body, "SpecialInstruction"),
                ["ItemCount"] = items.Count, ["ProductsTotal"] = products, ["MunicipalTax"] = municipal, ["StateTax"] = state, ["TaxTotal"] = municipal + state,
                ["DeliveryTotal"] = delivery, ["DiscountAmount"] = discount, ["DiscountCode"] = coupon?["Code"], ["CouponId"] = coupon?["Id"],
                ["DonationAmount"] = donation, ["CharityName"] = S(body, "CharityName"), ["OrderTotal"] = total, ["Items"] = items
            };
            Flags(order);
            Arr("Orders").Add(order);

            ((JArray)coupon?["RedeemedBy"])?.Add(c.UserId);
            profile["RewardsBalance"] = D(profile, "RewardsBalance") - rewards;
            Arr("CloudCart").Where(x => (string)x["CustomerId"] == c.UserId).ToList().ForEach(x => x.Remove());
            return Ok(order, "Order " + (string)order["ConfirmationCode"] + " placed.");
        }
    }
}
