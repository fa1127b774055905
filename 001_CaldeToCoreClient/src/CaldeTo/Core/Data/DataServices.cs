/*
 * Static gateway between the app's screens and the remote API, plus a few cart sums. Each network
 * method builds a request object and sends it through Helper._fenvolixService. It then checks both
 * the HTTP status and the Error field of the deserialized reply, and either returns the data or
 * writes it into shared static collections and objects on Helper. Many methods turn failure into a
 * fallback value instead of an exception: an empty collection, null, false, a MessageResponse with
 * IsSuccess false, or an error string where null means success. Some, such as the image uploads,
 * GetUserToken and GetYearMoMAnalytics, have no catch and let exceptions reach the caller. The
 * menu loaders call LoadFastBusinesses when Helper.globalBusinessList is empty and rely on
 * Helper.LastSelectedBusiness already being set, and the analytics methods each fill their own
 * fields of the shared Helper.MoMObject.
 */
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Http;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace CaldeTo.Core.Data
{
    public class DataServices
    {

        /// <summary>
        /// Result shape for the action methods. IsSuccess is true with the server's Message when
        /// the status is a success and Error is empty. Otherwise IsSuccess is false and Message
        /// holds the server's Error, or ex.ToString() when an exception was caught, which carries
        /// the exception type and stack trace as well as its message.
        /// </summary>
        public class MessageResponse
        {
            public bool IsSuccess { get; set; }
            public string Message { get; set; }
        }

        public static SearchInfo SearchInfo;

        /// <summary>
        /// Records an App Center event under the interaction type's name and, when
        /// CurrentState.SendAnalyticsToApi is set, also posts it to the API. Example: no data,
        /// itemId "42" and no signed-in user give the pairs UserId = "-1" and ItemId = "42".
        /// </summary>
        public static void RegisterInteraction(InteractionType type, Dictionary<string, string> data = null, string itemId = null)
        {
            try
            {
                try
                {
                    // When the caller passes a dictionary, the keys below are added to that same
                    // instance, so the caller sees UserId and ItemId in it afterwards.
                    if (data == null)
                        data = new Dictionary<string, string>();

                    // An existing UserId key is kept as given; otherwise the signed-in profile's
                    // Id is used, and "-1" marks an unauthenticated user. Profile.Id is only read
                    // when IsAuthenticated is true.
                    if (!data.ContainsKey("UserId"))
                        data.Add("UserId", Helper._fenvolixService.IsAuthenticated ? Helper._fenvolixService.CurrentState.Profile.Id : "-1");

                    // ItemId is added only when itemId has text and the caller did not already
                    // supply that key; the itemId argument is also sent on its own field of the
                    // API object below.
                    if (!String.IsNullOrEmpty(itemId) && !data.ContainsKey("ItemId"))
                        data.Add("ItemId", itemId);

                    // The event name comes from the enum member's ToString, so renaming an
                    // InteractionType member changes the name recorded in App Center.
                    Analytics.TrackEvent(type.ToString(), data);

                    if (Helper._fenvolixService.CurrentState.SendAnalyticsToApi)
                    {
                        // The API post runs on the thread pool without being awaited.
                        // RegisterInteraction returns before the request completes, the response
                        // is not inspected, and an exception thrown inside this lambda is not
                        // caught by the catch blocks of this method.
                        Task.Run(async () =>
                        {
                            // The whole dictionary, including the UserId and ItemId added above,
                            // travels as one JSON string in Data, beside the typed Type and ItemId
                            // fields.
                            var dataToSend = JsonConvert.SerializeObject(data);
                            var response = await Helper._fenvolixService.SendAsync(new CreateGenericInteractionRequest(new GenericInteraction
                            {
                                Type = type,
                                Data = dataToSend,
                                ItemId = itemId
                            }));
                        });
                    }
                }
                catch (Exception ex)
                {
                    // A failure while building or tracking the event is reported to Crashes and
                    // not rethrown, so analytics problems do not surface to the caller as
                    // exceptions.
                    Crashes.TrackError(ex);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Returns the Results of the order's transaction page. A failed status, a server Error or
        /// an exception all give a new empty list, so callers can enumerate the result on those
        /// paths without a null check.
        /// </summary>
        public static async Task<IEnumerable<Transaction>> GetTransactionDetails(string orderId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetTransactionDetailsRequest, FenvolixPageData<Transaction>>(new GetTransactionDetailsRequest(orderId));
                // The success test used throughout this class: the status must be a success and
                // the reply's Error must be empty. A success status that carries an Error counts
                // as failure.
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return response.DeserializedResponse.Data.Results;
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            return new List<Transaction>();
        }

        public static async Task<MessageResponse> SubmitProductsClaim(Order order, IEnumerable<OrderItem> items)
        {
            try
            {
                // Each item adds "CompleteName, " after the fixed heading. For items named A and B
                // the text is "...product(s):\nA, B, " before the cut below.
                var msg = $"Customer claims there was a problem with the following product(s):\n{string.Concat(items.Select(i => $"{i.CompleteName}, "))}";
                // Dropping the last two characters removes the trailing ", ", so the example ends
                // at "B". With no items nothing was appended, so the cut removes the ":\n" that
                // ends the fixed heading instead.
                msg = msg.Substring(0, msg.Length - 2);
                // The claim is tied to the order by its Id, BusinessId and CustomerId; only the
                // message text is built from the chosen items.
                var response = await Helper._fenvolixService.SendAsync(new SubmitProductClaimRequest(order.Id, order.BusinessId, order.CustomerId, msg));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    // The server's Message is passed on for display; on the else branch the
                    // server's Error takes its place and IsSuccess is false.
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Message,
                        IsSuccess = true
                    };
                }
                else
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Error,
                        IsSuccess = false
                    };
                }
            }
            catch (Exception ex)
            {
                // The exception path reports to Crashes and returns a failed MessageResponse
                // instead of throwing, so the awaiting screen still gets a result object.
                Crashes.TrackError(ex);
                return new MessageResponse
                {
                    Message = ex.ToString(),
                    IsSuccess = false
                };
            }
        }

        /// <summary>
        /// Same request shape and result mapping as SubmitProductsClaim, but the message is a fixed
        /// sentence that names no items. Only the order's Id, BusinessId and CustomerId distinguish
        /// one refund claim from another.
        /// </summary>
        public static async Task<MessageResponse> SubmitRefundClaim(Order order)
        {
            try
            {
                var msg = $"Customer claims there was a problem with the refund related to this order.";
                var response = await Helper._fenvolixService.SendAsync(new SubmitRefundClaimRequest(order.Id, order.BusinessId, order.CustomerId, msg));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Message,
                        IsSuccess = true
                    };
                }
                else
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Error,
                        IsSuccess = false
                    };
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new MessageResponse
                {
                    Message = ex.ToString(),
                    IsSuccess = false
                };
            }
        }
        /// <summary>
        /// Sends the chosen LicensePlateType. The reply maps to MessageResponse as in the claim
        /// methods: server Message on success, server Error or exception text on failure.
        /// </summary>
        public static async Task<MessageResponse> UpdateLicensePlateInfo(LicensePlateType type)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new UpdateLicensePlateInfoRequest(type));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Message,
                        IsSuccess = true
                    };
                }
                else
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Error,
                        IsSuccess = false
                    };
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new MessageResponse
                {
                    Message = ex.ToString(),
                    IsSuccess = false
                };
            }
        }

        /// <summary>
        /// Asks the API for available service dates given the location, prep time, totals, order
        /// type and delivery location. It turns the paged ServiceDate list into a dictionary from
        /// each date to its hour slots. referenceOrderId defaults to an empty string rather than
        /// null and is passed through as is.
        /// </summary>
        public static async Task<Dictionary<DateTime, IEnumerable<ServiceHour>>> GetRegularServiceTime(string locationId, TimeSpan prepTime, decimal itemTotal, decimal orderTotal, OrderType orderType, string deliveryLocationId, string referenceOrderId = "")
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetRegularServiceTime, FenvolixPageData<ServiceDate>>(new GetRegularServiceTime(locationId, prepTime, itemTotal, orderTotal, orderType, deliveryLocationId, referenceOrderId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    var dict = new Dictionary<DateTime, IEnumerable<ServiceHour>>();
                    // Keys keep the full DateTime sent by the server, so two entries collide only
                    // when their Date values are equal to the tick, not merely on the same
                    // calendar day.
                    foreach (var day in response.DeserializedResponse.Data.Results)
                    {
                        try
                        {
                            // Dictionary.Add throws on a duplicate key and the empty catch drops
                            // that entry, so the first entry for a date wins. Results for D1, D2,
                            // D1 give two keys, with D1 holding the first entry's Times.
                            dict.Add(day.Date, day.Times);
                        }
                        catch (Exception) { }
                    }
                    return dict;
                }

                // A failed status or a server Error returns an empty dictionary, which a caller
                // cannot tell apart from a location with no open slots.
                return new Dictionary<DateTime, IEnumerable<ServiceHour>>();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new Dictionary<DateTime, IEnumerable<ServiceHour>>();
            }
        }

        /// <summary>
        /// Same shape as GetRegularServiceTime, sending GetDeliServiceTime instead and with no
        /// reference order. Duplicate dates are handled the same way, keeping the first one.
        /// </summary>
        public static async Task<Dictionary<DateTime, IEnumerable<ServiceHour>>> GetDeliServiceTime(string locationId, TimeSpan prepTime, decimal itemTotal, decimal orderTotal, OrderType orderType, string deliveryLocationId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetDeliServiceTime, FenvolixPageData<ServiceDate>>(new GetDeliServiceTime(locationId, prepTime, itemTotal, orderTotal, orderType, deliveryLocationId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    var dict = new Dictionary<DateTime, IEnumerable<ServiceHour>>();
                    foreach (var day in response.DeserializedResponse.Data.Results)
                    {
                        try
                        {
                            dict.Add(day.Date, day.Times);
                        }
                        catch (Exception) { }
                    }
                    return dict;
                }

                return new Dictionary<DateTime, IEnumerable<ServiceHour>>();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new Dictionary<DateTime, IEnumerable<ServiceHour>>();
            }
        }

        /// <summary>
        /// Sends the order id and the friend's id; the reply maps to MessageResponse with the same
        /// success test as the other action methods.
        /// </summary>
        public static async Task<MessageResponse> ShareOrder(string orderId, string friendId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new ShareOrderRequest(orderId, friendId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Message,
                        IsSuccess = true
                    };
                }
                else
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Error,
                        IsSuccess = false
                    };
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new MessageResponse
                {
                    Message = ex.ToString(),
                    IsSuccess = false
                };
            }
        }

        /// <summary>
        /// Sends the amount and the stored card's id in one request. IsSuccess reflects only the
        /// API's answer, and the amount is passed through unchanged as a decimal.
        /// </summary>
        public static async Task<MessageResponse> TryVerifyPaymentMethod(decimal amount, string cardId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new TryVerifyPaymentMethodRequest(amount, cardId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Message,
                        IsSuccess = true
                    };
                }
                else
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Error,
                        IsSuccess = false
                    };
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new MessageResponse
                {
                    Message = ex.ToString(),
                    IsSuccess = false
                };
            }
        }

        /// <summary>
        /// Moves the friendship identified by friendshipId to the given FriendStatus.
        /// Helper.globalFriendRequestsList and Helper.globalFriendsList are not touched here;
        /// GetFriendRequestsList and GetFriendsList are what reload them.
        /// </summary>
        public static async Task<MessageResponse> UpdateFriendRequest(string friendshipId, FriendStatus status)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new UpdateFriendRequestRequest(friendshipId, status));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Message,
                        IsSuccess = true
                    };
                }
                else
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Error,
                        IsSuccess = false
                    };
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new MessageResponse
                {
                    Message = ex.ToString(),
                    IsSuccess = false
                };
            }
        }

        /// <summary>
        /// The result is the reply's Data flag, and only when the status is a success and Error is
        /// empty. A failure or an exception reads as not confirmed, and the exception is reported
        /// to Crashes.
        /// </summary>
        public static async Task<bool> IsPhoneNumberConfirmed()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<IsPhoneNumberConfirmedRequest, bool>(new IsPhoneNumberConfirmedRequest());
                // All three conditions are evaluated left to right, so Data is read only after the
                // status and Error checks pass.
                return response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data;

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }

        /// <summary>
        /// Sends a friend code rather than a user id or friendship id; FindUser takes the same kind
        /// of code.
        /// </summary>
        public static async Task<MessageResponse> AddFriend(string friendcode)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new AddFriendRequest(friendcode));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Message,
                        IsSuccess = true
                    };
                }
                else
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Error,
                        IsSuccess = false
                    };
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new MessageResponse
                {
                    Message = ex.ToString(),
                    IsSuccess = false
                };
            }
        }

        /// <summary>
        /// Keyed by friendshipId, the same id UpdateFriendRequest takes, not by the friend's user
        /// id or code.
        /// </summary>
        public static async Task<MessageResponse> RemoveFriend(string friendshipId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new RemoveFriendRequest(friendshipId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Message,
                        IsSuccess = true
                    };
                }
                else
                {
                    return new MessageResponse
                    {
                        Message = response.DeserializedResponse.Error,
                        IsSuccess = false
                    };
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new MessageResponse
                {
                    Message = ex.ToString(),
                    IsSuccess = false
                };
            }
        }

        /// <summary>
        /// Returns the matching MeUser or null. Null covers not found, a failed status, a server
        /// Error and an exception alike; only the exception case is also reported to Crashes.
        /// </summary>
        public static async Task<MeUser> FindUser(string friendcode)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<FindUserRequest, MeUser>(new FindUserRequest(friendcode));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return response.DeserializedResponse.Data;
                }
                return null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        /// <summary>
        /// On success Helper.globalFriendsList is replaced by a new ObservableCollection rather
        /// than refilled. Anything still holding the old instance keeps the old contents, and on
        /// failure the old list stays.
        /// </summary>
        public static async Task GetFriendsList()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetFriendsRequest, FenvolixPageData<Friend>>(new GetFriendsRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    Helper.globalFriendsList = new ObservableCollection<Friend>(response.DeserializedResponse.Data.Results);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Same pattern as GetFriendsList for pending requests. Helper.globalFriendRequestsList
        /// gets a new collection instance on success and is left unchanged on failure.
        /// </summary>
        public static async Task GetFriendRequestsList()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetFriendRequestsRequest, FenvolixPageData<Friend>>(new GetFriendRequestsRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    Helper.globalFriendRequestsList = new ObservableCollection<Friend>(response.DeserializedResponse.Data.Results);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Returns the order's check or null. Unlike FindUser, an exception here is swallowed
        /// without a Crashes report.
        /// </summary>
        public static async Task<OrderCheck> GetOrderCheck(string orderId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetOrderChecksRequest, OrderCheck>(new GetOrderChecksRequest(orderId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return response.DeserializedResponse.Data;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the order or null. A failed status, a server Error and an exception are not
        /// distinguished, and exceptions are not reported.
        /// </summary>
        public static async Task<Order> GetOrder(string orderId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetOrderRequest, Order>(new GetOrderRequest(orderId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return response.DeserializedResponse.Data;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// A null or empty storeId returns null at once without sending a request. Otherwise null
        /// also stands for any failure.
        /// </summary>
        public static async Task<PlainBusiness> GetStore(string storeId)
        {
            try
            {
                if (string.IsNullOrEmpty(storeId))
                    return null;

                var response = await Helper._fenvolixService.SendAsync<GetBusinessRequest, PlainBusiness>(new GetBusinessRequest(storeId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return response.DeserializedResponse.Data;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// True only when the status is a success and Error is empty. A failed status and an
        /// exception both fall through to the false at the end.
        /// </summary>
        public static async Task<bool> AlertDeliOrder(string orderId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new AlerDeliOrderRequest(orderId));
                if (response.IsSuccessStatusCode)
                {
                    return string.IsNullOrEmpty(response.DeserializedResponse.Error);
                }
            }
            catch (Exception ex) { }
            return false;
        }

        /// <summary>
        /// The results are copied into a new List. A success with zero results takes the same
        /// empty-list path as a failure or an exception.
        /// </summary>
        public static async Task<List<DeliveryCoverage>> GetDeliveryCoverage(string businessId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetDeliveryCoverageRequest, FenvolixPageData<DeliveryCoverage>>(new GetDeliveryCoverageRequest(businessId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new List<DeliveryCoverage>(response.DeserializedResponse.Data.Results);
                }
                return new List<DeliveryCoverage>();
            }
            catch (Exception ex)
            {
                return new List<DeliveryCoverage>();
            }
        }

        /// <summary>
        /// Same as GetDeliveryCoverage but with no business id in the request, so coverage is not
        /// limited to one business by this code.
        /// </summary>
        public static async Task<List<DeliveryCoverage>> GetDeliveryCoverages()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetDeliveryCoveragesRequest, FenvolixPageData<DeliveryCoverage>>(new GetDeliveryCoveragesRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new List<DeliveryCoverage>(response.DeserializedResponse.Data.Results);
                }
                return new List<DeliveryCoverage>();
            }
            catch (Exception ex)
            {
                return new List<DeliveryCoverage>();
            }
        }

        /// <summary>
        /// Returns a fresh ObservableCollection on each call and stores nothing on Helper. Zero
        /// results, a failure and an exception all give an empty one.
        /// </summary>
        public static async Task<ObservableCollection<PerishableMenuItem>> GetPerishablesList()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetPerishablesRequest, FenvolixPageData<PerishableMenuItem>>(new GetPerishablesRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new ObservableCollection<PerishableMenuItem>(response.DeserializedResponse.Data.Results);
                }
                return new ObservableCollection<PerishableMenuItem>();
            }
            catch (Exception ex)
            {
                return new ObservableCollection<PerishableMenuItem>();
            }
        }

        /// <summary>
        /// Sends the order id with the name on the card and the image URL string, not image data.
        /// Returns true on a success status with an empty Error and false on anything else,
        /// including an exception.
        /// </summary>
        public static async Task<bool> UpdateUserCardIdName(string orderId, string nameOnCard, string idImageUrl)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new UpdateUserCardName(orderId, nameOnCard, idImageUrl));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the user's push notifications into a new collection. Zero results and every
        /// failure give an empty collection, so callers need no null check.
        /// </summary>
        public static async Task<ObservableCollection<PushNotification>> FetchPushNotifications()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetPushNotifcationsRequest, FenvolixPageData<PushNotification>>(new GetPushNotifcationsRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new ObservableCollection<PushNotification>(response.DeserializedResponse.Data.Results);
                }
                return new ObservableCollection<PushNotification>();
            }
            catch (Exception ex)
            {
                return new ObservableCollection<PushNotification>();
            }
        }

        /// <summary>
        /// Same fetch-and-wrap pattern as FetchPushNotifications for the start cards; nothing is
        /// cached on Helper.
        /// </summary>
        public static async Task<ObservableCollection<CardObject>> FetchStartCards()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetStartCardsRequest, FenvolixPageData<CardObject>>(new GetStartCardsRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new ObservableCollection<CardObject>(response.DeserializedResponse.Data.Results);
                }
                return new ObservableCollection<CardObject>();
            }
            catch (Exception ex)
            {
                return new ObservableCollection<CardObject>();
            }
        }

        /// <summary>
        /// Sends the subtotal and gets back a page of decimal values, returned in server order.
        /// Zero results and failures both give an empty collection.
        /// </summary>
        public static async Task<ObservableCollection<decimal>> FetchRewardOptions(decimal subtotal)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetAvailableRewardsRequest, FenvolixPageData<decimal>>(new GetAvailableRewardsRequest(subtotal));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new ObservableCollection<decimal>(response.DeserializedResponse.Data.Results);
                }
                return new ObservableCollection<decimal>();
            }
            catch (Exception ex)
            {
                return new ObservableCollection<decimal>();
            }
        }

        /// <summary>
        /// Looks up items related to itemId within storeId. The list is returned unfiltered, so
        /// unpriced items are not removed here as they are by PricedItems.
        /// </summary>
        public static async Task<ObservableCollection<MenuItem>> RelatedItems(string storeId, string itemId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetRelatedItems, FenvolixPageData<MenuItem>>(new GetRelatedItems(storeId, itemId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new ObservableCollection<MenuItem>(response.DeserializedResponse.Data.Results);
                }
                return new ObservableCollection<MenuItem>();
            }
            catch (Exception ex)
            {
                return new ObservableCollection<MenuItem>();
            }
        }

        /// <summary>
        /// id is optional: SearchBusinessesWithItem calls this with only the barcode, and
        /// SearchArticlesByUPCinStore passes a store id. Matches come back without the price filter
        /// used by the department loaders.
        /// </summary>
        public static async Task<ObservableCollection<MenuItem>> BarcodeScan(string barcode, string id = null)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<BarcodeProductSearch, FenvolixPageData<MenuItem>>(new BarcodeProductSearch(barcode, id));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new ObservableCollection<MenuItem>(response.DeserializedResponse.Data.Results);
                }
                return new ObservableCollection<MenuItem>();
            }
            catch (Exception ex)
            {
                return new ObservableCollection<MenuItem>();
            }
        }

        /// <summary>
        /// The items of one store that carry a scanned UPC: the barcode search limited to the store.
        /// Empty when the store has none.
        /// </summary>
        public static async Task<ObservableCollection<MenuItem>> SearchArticlesByUPCinStore(string upc, string storeId)
        {
            return await BarcodeScan(upc, storeId);
        }

        /// <summary>
        /// The store's item search for a scanned code (a text search of the store for it), the
        /// fuller list behind the in-store scan's "Search" choice. Empty when nothing matches.
        /// </summary>
        public static async Task<ObservableCollection<MenuItem>> SearchArticlesByStore(string upc, string storeId)
        {
            // The store id fills both the request's path id and the search's BusinessId, and the
            // code goes in as SearchString with SearchType.Text. The results pass through
            // SearchItems' price filter, so unpriced matches are dropped.
            return await SearchItems(storeId, new MenuSearch { BusinessId = storeId, SearchType = SearchType.Text, SearchString = upc }, 26);
        }

        /// <summary>
        /// The stores that carry a scanned product: the barcode search over all stores, matched
        /// to the loaded store list by each found item's BusinessId. Empty when nothing matches.
        /// </summary>
        public static async Task<ObservableCollection<PlainBusiness>> SearchBusinessesWithItem(string upc)
        {
            try
            {
                // BarcodeScan returns a new empty collection on every failure path, so items is
                // not null here.
                var items = await BarcodeScan(upc);
                // The business list is loaded only when there is something to match against and
                // the shared list is still empty; an already loaded list is reused as it is.
                if (items.Count > 0 && Helper.globalBusinessList.Count == 0)
                    await LoadFastBusinesses();

                // Keeps businesses, in the loaded list's order, whose Id matches any found item's
                // BusinessId. Example: items from stores A and B with a loaded list of A and C
                // give just A; B is left out because it is not in the loaded list.
                return new ObservableCollection<PlainBusiness>(Helper.globalBusinessList.Where(b => items.Any(i => i.BusinessId == b.Id)));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return new ObservableCollection<PlainBusiness>();
            }
        }

        /// <summary>
        /// Wraps the id list in an ItemListRoot for the request body. The returned items are not
        /// filtered by price, and their order is whatever the server sends.
        /// </summary>
        public static async Task<ObservableCollection<MenuItem>> GetItems(List<string> itemList)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetItemsRequest, FenvolixPageData<MenuItem>>(new GetItemsRequest(new ItemListRoot { ItemList = itemList }));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count > 0)
                {
                    return new ObservableCollection<MenuItem>(response.DeserializedResponse.Data.Results);
                }
                return new ObservableCollection<MenuItem>();
            }
            catch (Exception ex)
            {
                return new ObservableCollection<MenuItem>();
            }
        }
        /// <summary>
        /// The return value only tells whether an exception occurred. A failed status or a server
        /// Error still returns true and leaves HasCloudCart and globalCloudCart as they were.
        /// </summary>
        public static async Task<bool> GetCloudCart()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetCloudCartItemsRequest, FenvolixPageData<CloudCartItem>>(new GetCloudCartItemsRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    // An empty cart sets HasCloudCart false but does not clear
                    // Helper.globalCloudCart, so earlier items stay in that collection;
                    // HasCloudCart is the flag that reflects the latest fetch.
                    if (response.DeserializedResponse.Data.Results.Count > 0)
                    {

                        Helper.globalCloudCart = new ObservableCollection<CloudCartItem>(response.DeserializedResponse.Data.Results);

                        Helper.HasCloudCart = true;
                    }
                    else
                    {

                        Helper.HasCloudCart = false;
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                // On an exception HasCloudCart is forced false while globalCloudCart keeps
                // whatever it held.
                Helper.HasCloudCart = false;
                return false;

            }

        }

        /// <summary>
        /// Makes two requests in order: MarkDeliveryPaymentRequest first when a delivery payment
        /// method is given, then CompleteEbtPaymentRequest for the order. The second step still
        /// runs if the first threw or came back with a failed status. Only a success status
        /// carrying an Error stops before it.
        /// </summary>
        public static async Task<bool> CompleteEbt(string orderId, string deliveryPaymentMethod)
        {
            try
            {
                if (!string.IsNullOrEmpty(deliveryPaymentMethod))
                {
                    // The method string maps to a code: "CASH" gives 1, "ATH" gives 0, and any
                    // other non-empty text gives 2. The comparison is exact and case-sensitive, so
                    // "cash" gives 2.
                    int tmpDeliMethod = 2;
                    if (deliveryPaymentMethod == "CASH")
                    {
                        tmpDeliMethod = 1;
                    }
                    else if (deliveryPaymentMethod == "ATH")
                    {
                        tmpDeliMethod = 0;
                    }

                    var response = await Helper._fenvolixService.SendAsync(new MarkDeliveryPaymentRequest(tmpDeliMethod));
                    if (response.IsSuccessStatusCode && !string.IsNullOrEmpty(response.DeserializedResponse.Error))
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {

            }

            try
            {
                // The completion request runs after the first block however it ended, short of the
                // early return above.
                var response = await Helper._fenvolixService.SendAsync(new CompleteEbtPaymentRequest(orderId));
                if (response.IsSuccessStatusCode)
                {
                    // The result is the completion step's own outcome: true on a success status
                    // with no Error, and false on a failed status or an exception.
                    return string.IsNullOrEmpty(response.DeserializedResponse.Error);
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }

        /// <summary>
        /// Has no try block, so a network or deserialization exception reaches the caller. The
        /// result is true on a success status with an empty Error.
        /// </summary>
        public static async Task<bool> SetReceiptImage(string orderId, string url)
        {
            var response = await Helper._fenvolixService.SendAsync(new UploadReceiptImageRequest(orderId, url));
            return response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && string.IsNullOrEmpty(response.DeserializedResponse.Error);
        }

        /// <summary>
        /// Same shape as SetReceiptImage for the signature image: the URL is sent with the order
        /// id, and exceptions are not caught.
        /// </summary>
        public static async Task<bool> SetSignatureImage(string orderId, string url)
        {
            var response = await Helper._fenvolixService.SendAsync(new UploadSignatureImageRequest(orderId, url));
            return response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && string.IsNullOrEmpty(response.DeserializedResponse.Error);
        }

        /// <summary>
        /// The access token goes to the app's own API, and the id comes back in the reply's Message
        /// field. The result is an empty string on failure, and exceptions are not caught.
        /// </summary>
        public static async Task<string> GetUserIdFromFacebook(string accessToken)
        {
            var url = string.Format($"https://graph.facebook.com/");

            var response = await Helper._fenvolixService.SendAsync(new GetFacebookIdRequest(accessToken));
            if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
            {
                return response.DeserializedResponse.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Calls the graph endpoint directly with its own HttpClient instead of the shared service.
        /// It asks for the SocialId user with a fixed field list, and the access token rides in the
        /// query string. Only the names, email, avatar URL and gender are copied into a new MeUser;
        /// id and birthday are requested but not mapped.
        /// </summary>
        public static async Task<MeUser> GetSimpleProfileFromFacebook(string SocialId, string AccessToken)
        {
            var url = string.Format($"https://graph.facebook.com/");
            try
            {
                // The using block creates and disposes an HttpClient on each call, with
                // BaseAddress set so the GetAsync path below is relative to it.
                using (var client = new System.Net.Http.HttpClient())
                {
                    client.BaseAddress = new Uri(url);
                    client.DefaultRequestHeaders.Accept.Clear();
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                    // SocialId and AccessToken are inserted into the path and query as given,
                    // without escaping.
                    System.Net.Http.HttpResponseMessage response = await client.GetAsync($"{SocialId}?fields=id,first_name,last_name,birthday,email,picture,gender&access_token={AccessToken}");
                    if (response.IsSuccessStatusCode)
                    {
                        var fbObject = JsonConvert.DeserializeObject<FacebookObject>(await response.Content.ReadAsStringAsync());
                        // Gender is Male only for the exact string "male"; any other value,
                        // including a missing gender, maps to Female. Avatar reads
                        // picture.data.url, so a reply without a picture throws and the catch
                        // returns null.
                        return new MeUser
                        {
                            FirstName = fbObject.first_name,
                            LastName = fbObject.last_name,
                            Email = fbObject.email,
                            Avatar = fbObject.picture.data.url,
                            Gender = fbObject.gender == "male" ? Gender.Male : Gender.Female,
                        };
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// The request is sent first and the local entry removed afterwards whatever the status.
        /// The result is then read from the reply's Error alone.
        /// </summary>
        public static async Task<bool> DeleteLocation(string locationId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new DeleteUserLocationRequest(locationId));
                if (response.IsSuccessStatusCode)
                {
                }
                // Single throws when no entry, or more than one entry, has this id. The catch then
                // returns false although the delete request has already been sent.
                UserLocation tmpLocation = Helper.globalUserLocationList.Single(x => x.Id == locationId);
                Helper.globalUserLocationList.Remove(tmpLocation);
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {

                }
                return false;
            }
        }

        /// <summary>
        /// On success with Data present, Helper.globalPaymentMethodList is cleared and refilled in
        /// place, so the same collection instance stays in use; on failure it keeps its contents.
        /// The return value checks only Error, not the status.
        /// </summary>
        public static async Task<bool> LoadUserCards()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetUserCardsRequest, FenvolixPageData<UserCard>>(new GetUserCardsRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data != null)
                {
                    Helper.globalPaymentMethodList.Clear();
                    foreach (var response1 in response.DeserializedResponse.Data.Results)
                    {
                        Helper.globalPaymentMethodList.Add(response1);
                    }
                }
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the location id and the service string as given. Results come back in a new
        /// collection, or an empty one on failure or exception.
        /// </summary>
        public static async Task<ObservableCollection<PaymentOption>> LoadStorePaymentOptions(string locationId, string service)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetStorePaymentOptions, FenvolixPageData<PaymentOption>>(new GetStorePaymentOptions(locationId, service));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data != null)
                {
                    return new ObservableCollection<PaymentOption>(response.DeserializedResponse.Data.Results);
                }
                return new ObservableCollection<PaymentOption>();
            }
            catch (Exception ex)
            {
                return new ObservableCollection<PaymentOption>();
            }
        }

        /// <summary>
        /// Sends the ApprovalObject and reads back an Order body. Success is judged by an empty
        /// Error field alone; the HTTP status is not checked.
        /// </summary>
        public static async Task<bool> UpdateOrder(string orderId, ApprovalObject tmpObject)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<UpdateOrderRequest, Order>(new UpdateOrderRequest(tmpObject));
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Same shape as UpdateOrder with CompleteOrderPaymentRequest: the ApprovalObject is sent
        /// and the result depends on the Error field alone.
        /// </summary>
        public static async Task<bool> CompleteOrderPayment(string orderId, ApprovalObject tmpObject)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<CompleteOrderPaymentRequest, Order>(new CompleteOrderPaymentRequest(tmpObject));
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns text rather than a flag. On a success status it returns Message when present,
        /// else Error, else null. On a failed status it returns the Error field as is, and an
        /// exception returns ex.Message.
        /// </summary>
        public static async Task<string> PasswordRecovery(string email)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync(new PasswordRecoveryRequest(email));

                if (response.IsSuccessStatusCode)
                {
                    if (!String.IsNullOrEmpty(response.DeserializedResponse.Message))
                    {
                        return response.DeserializedResponse.Message;
                    }

                    if (!String.IsNullOrEmpty(response.DeserializedResponse.Error))
                    {

                        return response.DeserializedResponse.Error;
                    }
                }
                else
                {

                    return response.DeserializedResponse.Error;
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public static async Task<bool> SendActivationSMS()
        {
            try
            {
                // The profile's phone number is stripped of "(", ")", "-", "#" and spaces before
                // sending, so "(555) 123-4567" goes out as "5551234567". Other characters such as
                // "+" or "." stay. A missing profile or phone number throws inside the try, and
                // the method returns false.
                var response = await Helper._fenvolixService.SendAsync(new SendActivationTextRequest(Helper._fenvolixService.CurrentState.Profile.PhoneNumber.Replace("(", "").Replace(")", "").Replace("-", "").Replace("#", "").Replace(" ", "")));

                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (!Debugger.IsAttached)
                {
                    var role = Helper._fenvolixService.CurrentState.Profile.Role;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the login request by grant type. password uses the customer's Email and Password,
        /// facebook uses the token stored in Settings.FacebookAccessTokenSetting and ignores
        /// tmpCustomer, and apple uses userId. Any other grant type returns false without a
        /// request, and exceptions are not caught here.
        /// </summary>
        public static async Task<bool> GetUserToken(MeUser tmpCustomer, GrantType grantType, string userId = null)
        {
            if (grantType == GrantType.password)
            {
                var username = tmpCustomer.Email;
                var password = tmpCustomer.Password;
                var request = new OAuthRequest(username, password);

                var response = await Helper._fenvolixService.LoginAsync(request);
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    // After a successful login the service's CurrentState holds these settings,
                    // and each branch copies the same five into Helper's static fields. A new
                    // setting has to be added to all three branches.
                    Helper.TotalTax = Helper._fenvolixService.CurrentState.TotalTax;
                    Helper.DeliveryAvailability = Helper._fenvolixService.CurrentState.DeliveryAvailability;
                    Helper.DeliveryTimeCushion = Helper._fenvolixService.CurrentState.DeliveryTimeCushion;
                    Helper.TakeOutMargin = Helper._fenvolixService.CurrentState.TakeOutMargin;
                    Helper.SearchRadius = Helper._fenvolixService.CurrentState.SearchRadius;
                }
                // The result reads only the Error field, while the settings copy above also
                // required a success status.
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            else if (grantType == GrantType.facebook)
            {
                var tmpRequest = new OAuthRequest(Settings.FacebookAccessTokenSetting, GrantType.facebook);
                var response = await Helper._fenvolixService.LoginAsync(tmpRequest);

                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    Helper.TotalTax = Helper._fenvolixService.CurrentState.TotalTax;
                    Helper.DeliveryAvailability = Helper._fenvolixService.CurrentState.DeliveryAvailability;
                    Helper.DeliveryTimeCushion = Helper._fenvolixService.CurrentState.DeliveryTimeCushion;
                    Helper.TakeOutMargin = Helper._fenvolixService.CurrentState.TakeOutMargin;
                    Helper.SearchRadius = Helper._fenvolixService.CurrentState.SearchRadius;
                }
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            else if (grantType == GrantType.apple)
            {
                var tmpRequest = new OAuthRequest(userId, GrantType.apple);
                var response = await Helper._fenvolixService.LoginAsync(tmpRequest);

                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    Helper.TotalTax = Helper._fenvolixService.CurrentState.TotalTax;
                    Helper.DeliveryAvailability = Helper._fenvolixService.CurrentState.DeliveryAvailability;
                    Helper.DeliveryTimeCushion = Helper._fenvolixService.CurrentState.DeliveryTimeCushion;
                    Helper.TakeOutMargin = Helper._fenvolixService.CurrentState.TakeOutMargin;
                    Helper.SearchRadius = Helper._fenvolixService.CurrentState.SearchRadius;
                }
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            else
            {
                return false;
            }
        }




        /// <summary>
        /// Clears Helper.globalUserLocationList before the request, so any failure leaves it empty;
        /// on success it is refilled in place. With IncludeDeliveryCosts the locations come from
        /// CalculateLocationsDeliveryCost for locationId instead of the plain list request.
        /// </summary>
        public static async Task<bool> GetUserLocations(bool IncludeDeliveryCosts = false, string locationId = null)
        {
            try
            {
                Helper.globalUserLocationList.Clear();
                // Both requests return the same response type, so one variable holds whichever was
                // sent.
                RestResponse<FenvolixBaseResponse<FenvolixPageData<UserLocation>>> response;

                if (IncludeDeliveryCosts)
                {
                    response = await Helper._fenvolixService.SendAsync<CalculateLocationsDeliveryCost, FenvolixPageData<UserLocation>>(new CalculateLocationsDeliveryCost(locationId));
                }
                else
                {
                    response = await Helper._fenvolixService.SendAsync<GetUserLocationsRequest, FenvolixPageData<UserLocation>>(new GetUserLocationsRequest());
                }

                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    foreach (var location in response.DeserializedResponse.Data.Results)
                    {
                        Helper.globalUserLocationList.Add(location);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {

                }
                return false;
            }
            return false;
        }

        public static async Task<GeoCodingObject> GetLocationInformation()
        {
            try
            {
                // Reverse-geocodes Helper.currentLatLon, which must be set before the call.
                var responseVal = await Helper._fenvolixService.SendAsync<GeocodeLatLonRequest, GeoCodingObject>(new GeocodeLatLonRequest(Helper.currentLatLon));
                if (responseVal.IsSuccessStatusCode && string.IsNullOrEmpty(responseVal.DeserializedResponse.Error))
                {
                    Helper.LocationCountry = responseVal.DeserializedResponse.Data.Country;
                    Helper.PostalCode = responseVal.DeserializedResponse.Data.Zip;
                    Helper.LocationStreet = responseVal.DeserializedResponse.Data.Street;
                    // LocationText joins City and Country with a comma and space: City
                    // "Springfield" and Country "US" give "Springfield, US". On failure these
                    // Helper fields keep their earlier values and null is returned.
                    Helper.LocationText = $"{responseVal.DeserializedResponse.Data.City}, {responseVal.DeserializedResponse.Data.Country}";

                    return responseVal.DeserializedResponse.Data;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
            return null;
        }

        public static async Task<bool> DeactivateCustomerCard(string paymentId)
        {
            try
            {
                // The card is looked up locally before the request. First throws when it is
                // absent, so an unknown paymentId returns false without contacting the API.
                var removableCard = Helper.globalPaymentMethodList.Where(p => p.Id == paymentId).First();
                var response = await Helper._fenvolixService.SendAsync<DeleteUserCardRequest>(new DeleteUserCardRequest(paymentId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    // The local entry is removed only on a success status with no Error; the
                    // returned value below reads the Error field alone.
                    Helper.globalPaymentMethodList.Remove(removableCard);
                }
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Replaces Helper.globalBusinessProfiles with a new collection only when the results are
        /// non-null. Failures and exceptions leave the old value without any report.
        /// </summary>
        public static async Task GetBusinessProfiles()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetBusinessProfilesRequest, FenvolixPageData<BusinessProfile>>(new GetBusinessProfilesRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results != null)
                {
                    Helper.globalBusinessProfiles = new ObservableCollection<BusinessProfile>(response.DeserializedResponse.Data.Results);
                }
            }
            catch (Exception ex)
            {

            }
        }

        public static async Task<PromoImage> GetPromotions(string locationId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetPromoImagesRequest, FenvolixPageData<PromoImage>>(new GetPromoImagesRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    var tmpPromos = response.DeserializedResponse.Data.Results;
                    if (tmpPromos == null || tmpPromos.Count == 0)
                    {
                        return null;
                    }
                    // Of the returned promo images only the last in server order is used. An empty
                    // or null list, a failure and an exception all return null.
                    var finalPromo = tmpPromos.Last();
                    return finalPromo;
                }
                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// On success Helper.feedbackList is replaced by a new collection filled from the results.
        /// On a failed status, a server Error or an exception it is set to null rather than
        /// emptied, so readers must handle null. The returned bool is false on every path, so the
        /// state of feedbackList is the only signal.
        /// </summary>
        public static async Task<bool> LoadFeedbackOrders()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetFeedbackOrdersRequest, FenvolixPageData<FeedbackObject>>(new GetFeedbackOrdersRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null)
                    {
                        Helper.feedbackList = new ObservableCollection<FeedbackObject>();
                        foreach (var item in response.DeserializedResponse.Data.Results)
                        {
                            Helper.feedbackList.Add(item);
                        }
                    }
                }
                else
                {
                    Helper.feedbackList = null;
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                Helper.feedbackList = null;
                return false;
            }

        }

        /// <summary>
        /// Marks favorites on the selected store's active menu: each item is first reset, then each
        /// active favorite with a MenuItemId sets its menu item's flag.
        /// Helper.LastSelectedBusiness.ActiveMenu.Items must already be loaded, for example by
        /// LoadDeliMenu or LoadBusinessDynamicDepartments; if it is null, the exception path
        /// returns false.
        /// </summary>
        public static async Task<bool> GetFavoriteItems()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetFavoritesRequest, FenvolixPageData<FavoriteItem>>(new GetFavoritesRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null)
                    {
                        // Resetting every flag first means a favorite removed on the server loses
                        // its flag here, instead of keeping a stale flag from an earlier call.
                        foreach (var item in Helper.LastSelectedBusiness.ActiveMenu.Items)
                        {
                            item.IsFavorite = false;
                        }

                        foreach (var favItem in response.DeserializedResponse.Data.Results)
                        {
                            if (!string.IsNullOrEmpty(favItem.MenuItemId) && favItem.IsActive)
                            {
                                // FirstOrDefault gives null when no menu item has this id, so
                                // that favorite is skipped and the rest are still applied.
                                var foundItem = Helper.LastSelectedBusiness.ActiveMenu.Items.FirstOrDefault<MenuItem>(i => i.Id == favItem.MenuItemId);
                                if (foundItem != null)
                                    foundItem.IsFavorite = true;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
                // This point is reached only on a success status with an empty Error, so the value
                // returned is true.
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// Loads the menu for id and stores it as ActiveMenu on both the matching entry of
        /// Helper.globalBusinessList and Helper.LastSelectedBusiness, which must already be set.
        /// The business list is fetched first when empty so the entry can be found.
        /// </summary>
        public static async Task<bool> LoadDeliMenu(string id)
        {
            try
            {
                if (Helper.globalBusinessList.Count == 0)
                    await LoadFastBusinesses();

                var response = await Helper._fenvolixService.SendAsync<GetDeliMenuRequest, FenvolixPageData<MenuItem>>(new GetDeliMenuRequest(id));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null)
                    {
                        var tmpItems = new ObservableCollection<MenuItem>();
                        // First throws when no listed business has LastSelectedBusiness's Id. The
                        // catch then returns false and no menu is stored anywhere.
                        var tmpBusiness = Helper.globalBusinessList.First<PlainBusiness>(b => b.Id == Helper.LastSelectedBusiness.Id);
                        if (tmpBusiness != null)
                        {
                            Helper.globalBusinessList[Helper.globalBusinessList.IndexOf(tmpBusiness)].ActiveMenu = new PlainBusiness.Menu { Items = new ObservableCollection<MenuItem>(response.DeserializedResponse.Data.Results) };
                            tmpBusiness.ActiveMenu = new PlainBusiness.Menu { Items = new ObservableCollection<MenuItem>(response.DeserializedResponse.Data.Results) };
                        }
                        // Each assignment builds its own Menu and ObservableCollection from the
                        // same results, so LastSelectedBusiness gets a separate collection holding
                        // the same MenuItem objects. These items are not price-filtered, unlike
                        // LoadBusinessDynamicDepartments.
                        Helper.LastSelectedBusiness.ActiveMenu = new PlainBusiness.Menu { Items = new ObservableCollection<MenuItem>(response.DeserializedResponse.Data.Results) };
                        return true;
                    }
                    Helper.LastSelectedBusiness.ActiveMenu = null;
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the store's menu configuration and copies the department visibility flags and
        /// custom department names onto LastSelectedBusiness.Locations[0] only. Failures are
        /// ignored and leave the earlier values in place.
        /// </summary>
        static async Task UpdateStoreDepartmentInfo(string id)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<StoreMenuConfigRequest, StoreMenuConfig>(new StoreMenuConfigRequest(id));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse != null)
                {
                    var tmpResult = response.DeserializedResponse.Data;
                    // A custom department is shown only when its flag is on and it has a name. A
                    // flag of true with a name of "" gives false, so an unnamed department stays
                    // hidden while its empty name is still copied below.
                    Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment01 = (tmpResult.CustomDepartment01 && !string.IsNullOrEmpty(tmpResult.CustomDepartment01Name));
                    Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment02 = (tmpResult.CustomDepartment02 && !string.IsNullOrEmpty(tmpResult.CustomDepartment02Name));
                    Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment03 = (tmpResult.CustomDepartment03 && !string.IsNullOrEmpty(tmpResult.CustomDepartment03Name));
                    Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment04 = (tmpResult.CustomDepartment04 && !string.IsNullOrEmpty(tmpResult.CustomDepartment04Name));
                    Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment05 = (tmpResult.CustomDepartment05 && !string.IsNullOrEmpty(tmpResult.CustomDepartment05Name));
                    Helper.LastSelectedBusiness.Locations[0].ShowCustomDepartment06 = (tmpResult.CustomDepartment06 && !string.IsNullOrEmpty(tmpResult.CustomDepartment06Name));

                    Helper.LastSelectedBusiness.Locations[0].CustomDepartment01Name = tmpResult.CustomDepartment01Name;
                    Helper.LastSelectedBusiness.Locations[0].CustomDepartment02Name = tmpResult.CustomDepartment02Name;
                    Helper.LastSelectedBusiness.Locations[0].CustomDepartment03Name = tmpResult.CustomDepartment03Name;
                    Helper.LastSelectedBusiness.Locations[0].CustomDepartment04Name = tmpResult.CustomDepartment04Name;
                    Helper.LastSelectedBusiness.Locations[0].CustomDepartment05Name = tmpResult.CustomDepartment05Name;
                    Helper.LastSelectedBusiness.Locations[0].CustomDepartment06Name = tmpResult.CustomDepartment06Name;

                    // The remaining department flags are copied straight from the config without
                    // any name check.
                    Helper.LastSelectedBusiness.Locations[0].SyvatorCatalogName = tmpResult.SyvatorCatalogName;
                    Helper.LastSelectedBusiness.Locations[0].ShowSyvatorCatalogDepartment = tmpResult.SyvatorCatalog;
                    Helper.LastSelectedBusiness.Locations[0].ShowRecentlyAddedDepartment = tmpResult.RecentlyAdded;
                    Helper.LastSelectedBusiness.Locations[0].ShowMadeLocallyDepartment = tmpResult.MadeLocally;
                    Helper.LastSelectedBusiness.Locations[0].ShowHealthyDepartment = tmpResult.Healthy;
                    Helper.LastSelectedBusiness.Locations[0].ShowOffersDepartment = tmpResult.Offers;
                    Helper.LastSelectedBusiness.Locations[0].ShowSponsoredDepartment = tmpResult.Sponsored;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs in order: make sure the business list is loaded, refresh the department config,
        /// then fetch the dynamic menu and keep only priced items. The result is stored as one Menu
        /// object on the list entry and on LastSelectedBusiness. The config step swallows its own
        /// errors, so a config failure does not stop the menu load.
        /// </summary>
        public static async Task<bool> LoadBusinessDynamicDepartments(string id)
        {
            try
            {
                if (Helper.globalBusinessList.Count == 0)
                    await LoadFastBusinesses();

                await UpdateStoreDepartmentInfo(id);

                var response = await Helper._fenvolixService.SendAsync<GetDynamicDepartmentsRequest, PlainBusiness.Menu>(new GetDynamicDepartmentsRequest(id));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null)
                    {
                        var toShow = PricedItems(response.DeserializedResponse.Data.Items);

                        // The filtered items replace the reply's list before the Menu is stored,
                        // so the stored menu holds only priced items.
                        response.DeserializedResponse.Data.Items = toShow;

                        var tmpBusiness = Helper.globalBusinessList.First<PlainBusiness>(b => b.Id == Helper.LastSelectedBusiness.Id);
                        if (tmpBusiness != null)
                        {
                            Helper.globalBusinessList[Helper.globalBusinessList.IndexOf(tmpBusiness)].ActiveMenu = response.DeserializedResponse.Data;
                            tmpBusiness.ActiveMenu = response.DeserializedResponse.Data;

                        }
                        // Unlike LoadDeliMenu, the list entry and LastSelectedBusiness share one
                        // Menu instance here, so a change to its Items through one is seen through
                        // the other.
                        Helper.LastSelectedBusiness.ActiveMenu = response.DeserializedResponse.Data;
                        return true;
                    }
                    Helper.LastSelectedBusiness.ActiveMenu = null;
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// The items whose first price is above zero. An item without any pricing entry is skipped
        /// on its own instead of failing the whole list.
        /// </summary>
        static ObservableCollection<MenuItem> PricedItems(IEnumerable<MenuItem> items)
        {
            // Items keep their input order. A null ItemPricings throws in the same way as an empty
            // one and is skipped by the catch, while a null items argument throws out of this
            // method to the caller's catch.
            var toShow = new ObservableCollection<MenuItem>();
            foreach (var item in items)
            {
                try
                {
                    if (item.ItemPricings[0].Price > 0)
                    {
                        toShow.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
            return toShow;
        }

        /// <summary>
        /// Returns priced items only and stores nothing on Helper. A success with null Data, a
        /// failure and an exception all give an empty collection.
        /// </summary>
        public static async Task<ObservableCollection<MenuItem>> LoadBusinessHealthyDepartments(string id)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetHealthyDepartmentsRequest, FenvolixPageData<MenuItem>>(new GetHealthyDepartmentsRequest(id));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null && response.DeserializedResponse.Data != null)
                    {
                        var toShow = PricedItems(response.DeserializedResponse.Data.Results);
                        return new ObservableCollection<MenuItem>(toShow);
                    }
                }
                else
                {
                    return new ObservableCollection<MenuItem>();
                }
            }
            catch (Exception ex)
            {
                return new ObservableCollection<MenuItem>();
            }
            return new ObservableCollection<MenuItem>();
        }

        /// <summary>
        /// Same fetch, price filter and fallbacks as LoadBusinessHealthyDepartments, for the
        /// store's regular departments.
        /// </summary>
        public static async Task<ObservableCollection<MenuItem>> LoadBusinessDepartments(string id)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetDepartmentsRequest, FenvolixPageData<MenuItem>>(new GetDepartmentsRequest(id));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null && response.DeserializedResponse.Data != null)
                    {
                        var toShow = PricedItems(response.DeserializedResponse.Data.Results);
                        return new ObservableCollection<MenuItem>(toShow);
                    }
                }
                else
                {
                    return new ObservableCollection<MenuItem>();
                }
            }
            catch (Exception ex)
            {
                return new ObservableCollection<MenuItem>();
            }
            return new ObservableCollection<MenuItem>();
        }

        /// <summary>
        /// Scoped by both store id and department id, with the same price filter and
        /// empty-collection fallbacks as LoadBusinessDepartments.
        /// </summary>
        public static async Task<ObservableCollection<MenuItem>> LoadDepartmentSections(string id, string deptId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetDepartmentSectionRequest, FenvolixPageData<MenuItem>>(new GetDepartmentSectionRequest(id, deptId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null && response.DeserializedResponse.Data != null)
                    {
                        var toShow = PricedItems(response.DeserializedResponse.Data.Results);
                        return new ObservableCollection<MenuItem>(toShow);
                    }
                }
                else
                {
                    return new ObservableCollection<MenuItem>();
                }
            }
            catch (Exception ex)
            {
                return new ObservableCollection<MenuItem>();
            }
            return new ObservableCollection<MenuItem>();
        }

        public static async Task<ObservableCollection<MenuItem>> SearchItems(string id, MenuSearch searchObj, int size)
        {
            try
            {
                // The request is built from a copy of ten of searchObj's fields, so the caller's
                // object is not the one sent. Any other MenuSearch field keeps its default in the
                // copy.
                var payload = new MenuSearch
                {
                    SearchString = searchObj.SearchString,
                    BusinessId = searchObj.BusinessId,
                    CategoryId = searchObj.CategoryId,
                    DepartmentId = searchObj.DepartmentId,
                    EbtFilter = searchObj.EbtFilter,
                    LoadMore = searchObj.LoadMore,
                    Page = searchObj.Page,
                    SearchType = searchObj.SearchType,
                    SectionName = searchObj.SectionName,
                    Sort = searchObj.Sort
                };
                var json = JsonConvert.SerializeObject(payload);
                var response = await Helper._fenvolixService.SendAsync<SearchMenuRequest, FenvolixPageData<MenuItem>>(new SearchMenuRequest(payload, id, size));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null && response.DeserializedResponse.Data != null)
                    {
                        var toShow = new ObservableCollection<MenuItem>();
                        foreach (var item in response.DeserializedResponse.Data.Results)
                        {
                            // Same rule as PricedItems, written with explicit checks instead of a
                            // catch: a null ItemPricings, an empty list and a first price of zero
                            // or below are all dropped.
                            if (item.ItemPricings != null && item.ItemPricings.Count > 0 && item.ItemPricings[0].Price > 0)
                            {
                                toShow.Add(item);
                            }
                        }
                        return new ObservableCollection<MenuItem>(toShow);
                    }
                }
                else
                {
                    return new ObservableCollection<MenuItem>();
                }
            }
            catch (Exception ex)
            {
                return new ObservableCollection<MenuItem>();
            }
            return new ObservableCollection<MenuItem>();
        }

        /// <summary>
        /// Tries the timed search endpoint, whose reply carries its own Time. On a failed status, a
        /// server Error or an exception it falls back to SearchItems and measures that call's
        /// wall-clock time itself. A success with null Data returns a TimedSearchModel with default
        /// values.
        /// </summary>
        public static async Task<TimedSearchModel> TimedSearchItems(string id, MenuSearch searchObj, int size)
        {
            try
            {
                var payload = new MenuSearch
                {
                    SearchString = searchObj.SearchString,
                    BusinessId = searchObj.BusinessId,
                    CategoryId = searchObj.CategoryId,
                    DepartmentId = searchObj.DepartmentId,
                    EbtFilter = searchObj.EbtFilter,
                    LoadMore = searchObj.LoadMore,
                    Page = searchObj.Page,
                    SearchType = searchObj.SearchType,
                    SectionName = searchObj.SectionName,
                    Sort = searchObj.Sort
                };
                var json = JsonConvert.SerializeObject(payload);
                var response = await Helper._fenvolixService.SendAsync<TimedSearchMenuRequest, TimedSearchModel>(new TimedSearchMenuRequest(payload, id, size));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null && response.DeserializedResponse.Data != null)
                    {
                        return response.DeserializedResponse.Data;
                    }
                }
                else
                {
                    // Time is whole milliseconds between UtcNow readings around the fallback. An
                    // elapsed 340.5 ms gives 340, as the int cast truncates.
                    var startTime = DateTime.UtcNow;
                    var old = await SearchItems(id, searchObj, size);
                    var endTime = DateTime.UtcNow;
                    return new TimedSearchModel { Time = (int)(endTime - startTime).TotalMilliseconds, Items = old };
                }
            }
            catch (Exception ex)
            {
                try
                {
                    var startTime = DateTime.UtcNow;
                    var old = await SearchItems(id, searchObj, size);
                    var endTime = DateTime.UtcNow;
                    var time = (int)(endTime - startTime).TotalMilliseconds;
                    return new TimedSearchModel { Time = time, Items = old };
                }
                catch (Exception ex2)
                {
                    // If the fallback itself throws, a model with default values is returned.
                    return new TimedSearchModel { };
                }
            }
            return new TimedSearchModel();
        }



        /// <summary>
        /// Fetches the business list, optionally for locationId, and on success clears and refills
        /// Helper.globalBusinessList in place, keeping the same collection instance. Several
        /// loaders here call it when that list is empty.
        /// </summary>
        public static async Task<bool> LoadFastBusinesses(string locationId = null)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetFastBusinessRequest, FenvolixPageData<PlainBusiness>>(new GetFastBusinessRequest(locationId));
                // DeserializedResponse is null-checked before Error is read, so a reply with no
                // parsed body goes to the else branch instead of throwing.
                if (response.IsSuccessStatusCode && response.DeserializedResponse != null && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    Helper.globalBusinessList.Clear();
                    foreach (var item in response.DeserializedResponse.Data.Results)
                    {
                        Helper.globalBusinessList.Add(item);
                    }
                }
                else
                {
                    if (response.DeserializedResponse != null)
                    {
                        // Failures are reported to Crashes as a new Exception carrying either the
                        // server's Error text or, when no body was parsed, the status code and
                        // reason phrase joined by " : ".
                        Crashes.TrackError(new Exception(response.DeserializedResponse.Error));
                    }
                    else
                    {
                        Crashes.TrackError(new Exception(response.StatusCode.ToString() + " : " + response.ReasonPhrase));
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                // After an exception the list is replaced with a new empty collection rather than
                // cleared, so code holding the old instance keeps its contents.
                Helper.globalBusinessList = new ObservableCollection<PlainBusiness>();
                return false;
            }
        }

        public static async Task<bool> FetchDeliveries()
        {
            try
            {
                // Fetches pending deliveries and, on success, refills Helper.globalDeliveriesList
                // in place; on failure the list is left as it was and false is returned.
                var response = await Helper._fenvolixService.SendAsync<GetPendingDeliveriesRequest, FenvolixPageData<DeliveryRequest>>(new GetPendingDeliveriesRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    Helper.globalDeliveriesList.Clear();
                    // Entries are added newest first by Date: days 3, 1 and 5 are added as 5, 3,
                    // 1.
                    foreach (var item in new ObservableCollection<DeliveryRequest>(response.DeserializedResponse.Data.Results.OrderByDescending(p => p.Date)).ToList())
                    {
                        Helper.globalDeliveriesList.Add(item);
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static async Task<bool> FetchPickerOrders(string businessId, int page)
        {
            try
            {
                // Requests one page of pending orders for businessId with the fixed role string
                // "Picker".
                var response = await Helper._fenvolixService.SendAsync<GetPendingPickerOrdersRequest, FenvolixPageData<Order>>(new GetPendingPickerOrdersRequest(businessId, page, "Picker"));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    // The list's contents are replaced by this page sorted newest first, so
                    // loading page 2 replaces page 1 rather than appending to it.
                    Helper.globalPickerOrdersList.Clear();
                    foreach (var item in new ObservableCollection<Order>(response.DeserializedResponse.Data.Results.OrderByDescending(p => p.Date)).ToList())
                    {
                        Helper.globalPickerOrdersList.Add(item);
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Sums Amount over the cart lines, so it counts units rather than lines: amounts 2 and 1.5
        /// give 3.5. An empty cart gives 0.
        /// </summary>
        public static decimal GetCartCount()
        {
            decimal cartCount = 0;
            foreach (var item in Helper.globalCartItemsList)
            {
                cartCount += item.Amount;
            }
            return cartCount;
        }

        public static decimal GetCartTotal()
        {
            decimal cartTotal = 0;
            foreach (var item in Helper.globalCartItemsList)
            {

                // Each line adds its price converted to decimal times its Amount: 2 × 3.25 plus
                // 1.5 × 4.00 gives 12.50.
                cartTotal += (Convert.ToDecimal(item.Price) * item.Amount);
            }
            return cartTotal;
        }

        public static async Task<bool> FetchEbtOrders()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetEbtOrdersRequest, FenvolixPageData<Order>>(new GetEbtOrdersRequest());
                // Helper.globalEbtOrdersList is replaced only when the page has results, so an
                // empty page keeps the earlier orders.
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count != 0)
                {
                    Helper.globalEbtOrdersList = new ObservableCollection<Order>(response.DeserializedResponse.Data.Results);
                }
                // The result is the HTTP status alone, so a success status with a server Error
                // still returns true.
                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static async Task FetchOrders(int page = 0, int size = 10, string query = "")
        {
            try
            {
                // Needs a signed-in profile for its Id; without one the read throws and the catch
                // leads to the reset at the end. Because a filled list is appended to rather than
                // replaced, reloading from page 0 needs the list emptied first, or the first page
                // is held twice.
                var response = await Helper._fenvolixService.SendAsync<GetUserOrdersRequest, FenvolixPageData<Order>>(new GetUserOrdersRequest(Helper._fenvolixService.CurrentState.Profile.Id, page, size, query));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data.Results.Count != 0)
                    {
                        if (Helper.globalOrdersList.Count == 0)
                        {
                            Helper.globalOrdersList = new ObservableCollection<Order>(response.DeserializedResponse.Data.Results);
                        }
                        else
                        {
                            foreach (var item in response.DeserializedResponse.Data.Results)
                            {
                                Helper.globalOrdersList.Add(item);
                            }
                        }
                        // A page with results returns here. An empty first page falls through
                        // and resets the whole list below.
                        return;
                    }
                    // An empty later page keeps the pages already loaded.
                    if (page > 0)
                        return;
                }
                else
                {
                    // A failed status or a server Error replaces the list with a new empty
                    // collection and stops there.
                    Helper.globalOrdersList = new ObservableCollection<Order>();
                    return;
                }
            }
            catch (Exception ex)
            {
            }
            // This is reached on an empty first page or an exception; both leave a new empty list.
            Helper.globalOrdersList = new ObservableCollection<Order>();
        }

        /// <summary>
        /// Same request as FetchOrders, but returns the page instead of touching
        /// Helper.globalOrdersList. An empty page, a failure and an exception all give an empty
        /// collection.
        /// </summary>
        public static async Task<ObservableCollection<Order>> LoadMoreOrders(int page = 0, int size = 10, string query = "")
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetUserOrdersRequest, FenvolixPageData<Order>>(new GetUserOrdersRequest(Helper._fenvolixService.CurrentState.Profile.Id, page, size, query));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data.Results.Count > 0)
                    {
                        return new ObservableCollection<Order>(response.DeserializedResponse.Data.Results);
                    }
                }
                else
                {
                    return new ObservableCollection<Order>();
                }
            }
            catch (Exception ex)
            {
            }
            return new ObservableCollection<Order>();
        }

        /// <summary>
        /// Sends the lane and customer ids; the result reads only the Error field, not the status,
        /// and an exception gives false.
        /// </summary>
        public static async Task<bool> SelfCheckoutQRCode(string laneId, string customerId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<SelfCheckoutQRScanRequest>(new SelfCheckoutQRScanRequest(laneId, customerId));
                return string.IsNullOrEmpty(response.DeserializedResponse.Error);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static async Task<Tuple<string, AfterOrderPopup>> StationQRCodeV2(string stationId, string customerId, string errorMessage)
        {
            // This request goes to Constants.HubUrl. The shared Helper.ApiUrl is switched for the
            // call and put back on both the normal and the exception path, so later requests keep
            // using the original base URL.
            var oldUrl = Helper.ApiUrl;
            try
            {
                Helper.ApiUrl = Constants.HubUrl;
                var response = await Helper._fenvolixService.SendAsync<QRScanRequestV2, AfterOrderPopup>(new QRScanRequestV2(stationId, customerId));
                // The URL is restored right after the send, before the response is inspected.
                Helper.ApiUrl = oldUrl;
                if (response.IsSuccessStatusCode && response.DeserializedResponse != null)
                {
                    // The first item is the server's Error as sent and the second its data. When
                    // the status fails or no body was parsed, the caller's errorMessage and null
                    // come back instead.
                    return new Tuple<string, AfterOrderPopup>(response.DeserializedResponse.Error, response.DeserializedResponse.Data);
                }
                else
                {
                    return new Tuple<string, AfterOrderPopup>(errorMessage, null);
                }
            }
            catch (Exception ex)
            {
                Helper.ApiUrl = oldUrl;
                Crashes.TrackError(ex);
                return new Tuple<string, AfterOrderPopup>(errorMessage, null);
            }
        }
        /// <summary>
        /// Same URL switch and restore as StationQRCodeV2. It returns only the server's Error
        /// string, or errorMessage when the call fails or throws.
        /// </summary>
        public static async Task<string> StationQRCode(string stationId, string customerId, string errorMessage)
        {
            var oldUrl = Helper.ApiUrl;
            try
            {
                Helper.ApiUrl = Constants.HubUrl;
                var response = await Helper._fenvolixService.SendAsync<QRScanRequest>(new QRScanRequest(stationId, customerId));
                Helper.ApiUrl = oldUrl;
                if (response.IsSuccessStatusCode && response.DeserializedResponse != null)
                {
                    return response.DeserializedResponse.Error;
                }
                else
                {
                    return errorMessage;
                }
            }
            catch (Exception ex)
            {
                Helper.ApiUrl = oldUrl;
                Crashes.TrackError(ex);
                return errorMessage;
            }
        }

        public static async Task<bool> FetchOrdersForApproval()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetOrdersForApprovalRequest, FenvolixPageData<Order>>(new GetOrdersForApprovalRequest());
                // Helper.globalOrdersForApproval is replaced only when there are results; an empty
                // page returns false and keeps the old list. GetMoMAnalytics() and
                // GetTodayAnalytics write the same field, so the most recent of these calls to
                // succeed decides its contents.
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count != 0)
                {
                    Helper.globalOrdersForApproval = new ObservableCollection<Order>(response.DeserializedResponse.Data.Results);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the analytics error-string convention: null means Helper.YTDObject was updated,
        /// and any text is an error. The fields are copied onto the existing YTDObject rather than
        /// replacing it, and a success with null Data falls through to "Error".
        /// </summary>
        public static async Task<string> GetYTDAnalytics(string storeId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<YTDAnalyticsRequest, YTDObject>(new YTDAnalyticsRequest(storeId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data != null)
                    {
                        Helper.YTDObject.StartDate = response.DeserializedResponse.Data.StartDate;
                        Helper.YTDObject.EndDate = response.DeserializedResponse.Data.EndDate;
                        Helper.YTDObject.YtdSales = response.DeserializedResponse.Data.YtdSales;
                        Helper.YTDObject.YtdCount = response.DeserializedResponse.Data.YtdCount;
                        Helper.YTDObject.MaleGenderCount = response.DeserializedResponse.Data.MaleGenderCount;
                        Helper.YTDObject.FemaleGenderCount = response.DeserializedResponse.Data.FemaleGenderCount;
                        Helper.YTDObject.UnkownGenderCount = response.DeserializedResponse.Data.UnkownGenderCount;
                        Helper.YTDObject.PickupAverage = response.DeserializedResponse.Data.PickupAverage;
                        Helper.YTDObject.DeliveryAverage = response.DeserializedResponse.Data.DeliveryAverage;
                        return null;
                    }
                }
                else
                {
                    // Error text falls back step by step: the server's Error, then its Message,
                    // then the literal "Error", so the string returned here is not empty.
                    var err = response.DeserializedResponse.Error;
                    if (string.IsNullOrEmpty(err))
                        err = response.DeserializedResponse.Message;
                    if (string.IsNullOrEmpty(err))
                        err = "Error";
                    return err;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "Error";
        }

        /// <summary>
        /// Chooses the all-stores or single-store yearly request by whether storeId is empty, and
        /// returns the object instead of storing it on Helper. There is no try block, so exceptions
        /// reach the caller; a failed status or server Error gives null.
        /// </summary>
        public async static Task<MoMObject> GetYearMoMAnalytics(string storeId = null)
        {
            RestResponse<FenvolixBaseResponse<MoMObject>> response;
            if (string.IsNullOrEmpty(storeId))
            {
                response = await Helper._fenvolixService.SendAsync<MoMYearAnalyticsRequest, MoMObject>(new MoMYearAnalyticsRequest());
            }
            else
            {
                response = await Helper._fenvolixService.SendAsync<MoMYearStoreAnalyticsRequest, MoMObject>(new MoMYearStoreAnalyticsRequest(storeId));
            }

            if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
            {
                return response.DeserializedResponse.Data;
            }

            return null;
        }

        /// <summary>
        /// Chooses between the overall and single-store request the same way. On success it copies
        /// fifteen fields onto Helper.MoMObject, leaving its other fields as they were.
        /// </summary>
        public static async Task<string> GetMoMAnalytics(string storeId)
        {
            try
            {
                RestResponse<FenvolixBaseResponse<MoMObject>> response;
                if (string.IsNullOrEmpty(storeId))
                {
                    response = await Helper._fenvolixService.SendAsync<MoMAnalyticsRequest, MoMObject>(new MoMAnalyticsRequest());
                }
                else
                {
                    response = await Helper._fenvolixService.SendAsync<MoMStoreAnalyticsRequest, MoMObject>(new MoMStoreAnalyticsRequest(storeId));
                }

                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data != null)
                    {
                        Helper.MoMObject.StartDate1 = response.DeserializedResponse.Data.StartDate1;
                        Helper.MoMObject.EndDate1 = response.DeserializedResponse.Data.EndDate1;
                        Helper.MoMObject.StartDate = response.DeserializedResponse.Data.StartDate;
                        Helper.MoMObject.EndDate = response.DeserializedResponse.Data.EndDate;
                        Helper.MoMObject.CurrentMonthSales = response.DeserializedResponse.Data.CurrentMonthSales;
                        Helper.MoMObject.CurrentMonthOrderCount = response.DeserializedResponse.Data.CurrentMonthOrderCount;
                        Helper.MoMObject.LastMonthSales = response.DeserializedResponse.Data.LastMonthSales;
                        Helper.MoMObject.LastMonthOrderCount = response.DeserializedResponse.Data.LastMonthOrderCount;
                        Helper.MoMObject.Growth = response.DeserializedResponse.Data.Growth;
                        Helper.MoMObject.TodaySales = response.DeserializedResponse.Data.TodaySales;
                        Helper.MoMObject.pendingSales = response.DeserializedResponse.Data.pendingSales;
                        Helper.MoMObject.YesterdaySalesCount = response.DeserializedResponse.Data.YesterdaySalesCount;
                        Helper.MoMObject.YesterdaySales = response.DeserializedResponse.Data.YesterdaySales;
                        Helper.MoMObject.TodaySalesCount = response.DeserializedResponse.Data.TodaySalesCount;
                        Helper.MoMObject.PendingSalesCount = response.DeserializedResponse.Data.PendingSalesCount;

                        return null;
                    }
                }
                else
                {
                    var err = response.DeserializedResponse.Error;
                    if (string.IsNullOrEmpty(err))
                        err = response.DeserializedResponse.Message;
                    if (string.IsNullOrEmpty(err))
                        err = "Error";
                    return err;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "Error";
        }

        /// <summary>
        /// Writes only the three product-count fields of Helper.MoMObject, so calling it after
        /// GetMoMAnalytics keeps the sales figures that call stored.
        /// </summary>
        public static async Task<string> GetCatalogAnalytics(string storeId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<ProductAvailabilityRequest, MoMObject>(new ProductAvailabilityRequest(storeId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data != null)
                    {
                        Helper.MoMObject.TotalProducts = response.DeserializedResponse.Data.TotalProducts;
                        Helper.MoMObject.TotalVisibleProducts = response.DeserializedResponse.Data.TotalVisibleProducts;
                        Helper.MoMObject.TotalUnavailableProducts = response.DeserializedResponse.Data.TotalUnavailableProducts;
                        return null;
                    }
                }
                else
                {
                    var err = response.DeserializedResponse.Error;
                    if (string.IsNullOrEmpty(err))
                        err = response.DeserializedResponse.Message;
                    if (string.IsNullOrEmpty(err))
                        err = "Error";
                    return err;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "Error";
        }

        /// <summary>
        /// Copies only Active and Completed from the StoreOrdersObject reply onto Helper.MoMObject,
        /// with the same null-or-error-text result as the other analytics methods.
        /// </summary>
        public static async Task<string> GetTodayOrdersAnalytics(string storeId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<TodayStoreOrdersRequest, StoreOrdersObject>(new TodayStoreOrdersRequest(storeId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data != null)
                    {
                        Helper.MoMObject.Active = response.DeserializedResponse.Data.Active;
                        Helper.MoMObject.Completed = response.DeserializedResponse.Data.Completed;
                        return null;
                    }
                }
                else
                {
                    var err = response.DeserializedResponse.Error;
                    if (string.IsNullOrEmpty(err))
                        err = response.DeserializedResponse.Message;
                    if (string.IsNullOrEmpty(err))
                        err = "Error";
                    return err;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "Error";
        }

        /// <summary>
        /// This overload sends the global request and copies the same fifteen fields as the store
        /// version. It also replaces Helper.globalOrdersForApproval when the reply includes Orders;
        /// a null Orders keeps the old list.
        /// </summary>
        public static async Task<string> GetMoMAnalytics()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GlobalMoMAnalyticsRequest, MoMObject>(new GlobalMoMAnalyticsRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data != null)
                    {
                        Helper.MoMObject.StartDate1 = response.DeserializedResponse.Data.StartDate1;
                        Helper.MoMObject.EndDate1 = response.DeserializedResponse.Data.EndDate1;
                        Helper.MoMObject.StartDate = response.DeserializedResponse.Data.StartDate;
                        Helper.MoMObject.EndDate = response.DeserializedResponse.Data.EndDate;
                        Helper.MoMObject.CurrentMonthSales = response.DeserializedResponse.Data.CurrentMonthSales;
                        Helper.MoMObject.CurrentMonthOrderCount = response.DeserializedResponse.Data.CurrentMonthOrderCount;
                        Helper.MoMObject.LastMonthSales = response.DeserializedResponse.Data.LastMonthSales;
                        Helper.MoMObject.LastMonthOrderCount = response.DeserializedResponse.Data.LastMonthOrderCount;
                        Helper.MoMObject.Growth = response.DeserializedResponse.Data.Growth;
                        Helper.MoMObject.TodaySales = response.DeserializedResponse.Data.TodaySales;
                        Helper.MoMObject.pendingSales = response.DeserializedResponse.Data.pendingSales;
                        Helper.MoMObject.YesterdaySalesCount = response.DeserializedResponse.Data.YesterdaySalesCount;
                        Helper.MoMObject.YesterdaySales = response.DeserializedResponse.Data.YesterdaySales;
                        Helper.MoMObject.TodaySalesCount = response.DeserializedResponse.Data.TodaySalesCount;
                        Helper.MoMObject.PendingSalesCount = response.DeserializedResponse.Data.PendingSalesCount;
                        if (response.DeserializedResponse.Data.Orders != null)
                        {
                            Helper.globalOrdersForApproval = new ObservableCollection<Order>(response.DeserializedResponse.Data.Orders);
                        }
                        return null;
                    }
                }
                else
                {
                    var err = response.DeserializedResponse.Error;
                    if (string.IsNullOrEmpty(err))
                        err = response.DeserializedResponse.Message;
                    if (string.IsNullOrEmpty(err))
                        err = "Error";
                    return err;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "Error";
        }

        /// <summary>
        /// The WoWObject reply's nine values are copied into the Rolling fields of
        /// Helper.MoMObject, leaving the month fields set by GetMoMAnalytics untouched.
        /// </summary>
        public static async Task<string> GetWoWAnalytics()
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<WoWAnalyticsRequest, WoWObject>(new WoWAnalyticsRequest());
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data != null)
                    {
                        Helper.MoMObject.RollingCurrentMonthStartDate = response.DeserializedResponse.Data.RollingCurrentMonthStartDate;
                        Helper.MoMObject.RollingCurrentMonthEndDate = response.DeserializedResponse.Data.RollingCurrentMonthEndDate;
                        Helper.MoMObject.RollingCurrentMonthSales = response.DeserializedResponse.Data.RollingCurrentMonthSales;
                        Helper.MoMObject.RollingCurrentMonthCount = response.DeserializedResponse.Data.RollingCurrentMonthCount;
                        Helper.MoMObject.RollingLastMonthStartDate = response.DeserializedResponse.Data.RollingLastMonthStartDate;
                        Helper.MoMObject.RollingLastMonthEndDate = response.DeserializedResponse.Data.RollingLastMonthEndDate;
                        Helper.MoMObject.RollingLastMonthSales = response.DeserializedResponse.Data.RollingLastMonthSales;
                        Helper.MoMObject.RollingLastMonthCount = response.DeserializedResponse.Data.RollingLastMonthCount;
                        Helper.MoMObject.RollingMoMGrowth = response.DeserializedResponse.Data.RollingMoMGrowth;
                        return null;
                    }
                }
                else
                {
                    var err = response.DeserializedResponse.Error;
                    if (string.IsNullOrEmpty(err))
                        err = response.DeserializedResponse.Message;
                    if (string.IsNullOrEmpty(err))
                        err = "Error";
                    return err;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "Error";
        }

        /// <summary>
        /// storeId defaults to an empty string and is passed as is. On success only
        /// MoMObject.TopProducts is replaced.
        /// </summary>
        public static async Task<string> GetProductsAnalytics(string storeId = "")
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<TopProductsAnalyticsRequest, TopProductsObject>(new TopProductsAnalyticsRequest(storeId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse.Data != null)
                    {
                        Helper.MoMObject.TopProducts = response.DeserializedResponse.Data.TopProducts;
                        return null;
                    }
                }
                else
                {
                    var err = response.DeserializedResponse.Error;
                    if (string.IsNullOrEmpty(err))
                        err = response.DeserializedResponse.Message;
                    if (string.IsNullOrEmpty(err))
                        err = "Error";
                    return err;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "Error";
        }

        /// <summary>
        /// Fetches today's orders for locationId into Helper.globalOrdersForApproval, the same
        /// field FetchOrdersForApproval fills. An empty page returns false and keeps the earlier
        /// contents.
        /// </summary>
        public static async Task<bool> GetTodayAnalytics(string locationId)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetTodayAnalyticsRequest, FenvolixPageData<Order>>(new GetTodayAnalyticsRequest(locationId));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error) && response.DeserializedResponse.Data.Results.Count != 0)
                {
                    Helper.globalOrdersForApproval = new ObservableCollection<Order>(response.DeserializedResponse.Data.Results);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Matches Brand to MatchString ignoring case through ToUpper on both sides, so "abc"
        /// matches "ABC". Lines with a null Brand are skipped, while a null MatchString throws.
        /// </summary>
        public static decimal CalculateBrandTotal(string MatchString)
        {

            decimal cartTotal = 0;
            foreach (var item in Helper.globalCartItemsList)
            {
                if (item.Brand != null && item.Brand.ToUpper() == MatchString.ToUpper())
                {
                    // Each line adds Amount times price, as in GetCartTotal: 1.5 lb at 4.00 adds
                    // 6.00, and 3 at 2.50 adds 7.50.
                    cartTotal += item.Amount * item.Price;
                }
            }
            return cartTotal;
        }

        /// <summary>
        /// Matches lines by exact, case-sensitive ItemId. A null MatchId matches nothing, because
        /// lines with a null ItemId are skipped before the comparison.
        /// </summary>
        public static decimal CalculateProductTotal(string MatchId)
        {
            decimal cartTotal = 0;
            foreach (var item in Helper.globalCartItemsList)
            {
                if (item.ItemId != null && item.ItemId == MatchId)
                {
                    // Amount times price, as in CalculateBrandTotal.
                    cartTotal += item.Amount * item.Price;
                }
            }
            return cartTotal;
        }

        /// <summary>
        /// Returns one page of notifications without storing it on Helper. A success with null
        /// Data, a failure and an exception all give an empty collection.
        /// </summary>
        public static async Task<ObservableCollection<Notification>> FetchUserNotifications(int page, int size)
        {
            try
            {
                var response = await Helper._fenvolixService.SendAsync<GetUserNotificationsRequest, FenvolixPageData<Notification>>(new GetUserNotificationsRequest(page, size));
                if (response.IsSuccessStatusCode && string.IsNullOrEmpty(response.DeserializedResponse.Error))
                {
                    if (response.DeserializedResponse != null && response.DeserializedResponse.Data != null)
                    {

                        return new ObservableCollection<Notification>(response.DeserializedResponse.Data.Results);
                    }
                }
                else
                {
                    return new ObservableCollection<Notification>();
                }
            }
            catch (Exception ex)
            {
                return new ObservableCollection<Notification>();
            }
            return new ObservableCollection<Notification>();
        }
    }
}
