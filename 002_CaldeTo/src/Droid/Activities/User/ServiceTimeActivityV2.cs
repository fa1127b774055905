/*
 * Shows the store's open service slots for the order in progress, one day at a time, and stores
 * the tapped slot's time and delivery cost on the shared Helper.finalOrder. OnCreate fetches the
 * slots once from DataServices, using the cart's total and longest prep time, then sorts them by
 * date into _days. Draw renders the day at _day into HoursAdapterV2; the adapter calls back
 * SelectTime, which records _selected and redraws. Continue needs a selection and then routes to
 * the donation offer or the payment methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Checkout step where the service time slot is chosen: the store location's slots for the
    /// order (Helper.finalOrder), one day at a time, in HoursAdapterV2. Continuing offers the
    /// store's charity first when it has one (ShowDonations, which goes on to the payment
    /// methods), else goes to the payment methods for the order.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class ServiceTimeActivityV2 : SyvatorActivity
    {
        /// <summary>
        /// Rows of the day shown; Draw refills its Hours list on every change.
        /// </summary>
        HoursAdapterV2 _adapter;
        TextView _dayLabel;
        /// <summary>
        /// Days in date order, each with its slots; empty until the fetch finishes, so the buttons
        /// do nothing before then.
        /// </summary>
        List<KeyValuePair<DateTime, IEnumerable<ServiceHour>>> _days = new List<KeyValuePair<DateTime, IEnumerable<ServiceHour>>>();
        /// <summary>
        /// Index into _days of the day shown; it starts at 0, the earliest day.
        /// </summary>
        int _day;
        /// <summary>
        /// The chosen slot, or null; Draw marks the row whose slot equals it with ==, and Continue
        /// refuses to go on while it is null.
        /// </summary>
        ServiceHour _selected;
        /// <summary>
        /// Set the first time the charity is offered, so the next Continue goes to payment.
        /// </summary>
        bool _donationOffered;

        public ServiceTimeActivityV2()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = false;
            ShowBackButton = true;
            ShouldHideCart = true;
            BarTitleResource = Resource.String.title_service_time;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_service_time, null, false);
            ContentView.AddView(view);

            _dayLabel = FindViewById<TextView>(Resource.Id.serviceDayLabel);
            var recycler = FindViewById<RecyclerView>(Resource.Id.serviceHoursRecycler);
            _adapter = new HoursAdapterV2(this);
            recycler.SetAdapter(_adapter);
            recycler.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));

            var nextDayButton = FindViewById<Button>(Resource.Id.serviceNextDayButton);
            nextDayButton.Text = Resources.GetString(Resource.String.service_time_next_day);
            nextDayButton.Click += (sender, e) =>
            {
                if (_days.Count > 0)
                {
                    // Wraps around after the last day: with 3 days, index 2 goes back to 0. The
                    // Count check above keeps this from taking a modulo by zero.
                    _day = (_day + 1) % _days.Count;
                    Draw();
                }
            };

            var continueButton = FindViewById<Button>(Resource.Id.serviceContinueButton);
            continueButton.Text = Resources.GetString(Resource.String.service_time_continue);
            continueButton.Click += (sender, e) =>
            {
                Continue();
            };

            RunOnUiThread(async () =>
            {
                try
                {
                    StartLoading();

                    var items = Helper.globalCartItemsList;
                    // Cart total with add-ons scaled by the line amount: 2 units at 3.00 with one
                    // add-on of 0.50 gives 2*3 + 0.50*1*2 = 7.00.
                    var total = items.Sum(i => i.Amount * i.Price + i.AddOns.Sum(a => a.Price * a.Amount * i.Amount));
                    // The longest prep time of any line; an empty cart is handled apart because
                    // Max throws on an empty sequence.
                    var prepTime = items.Count == 0 ? TimeSpan.Zero : items.Max(i => i.EstimatedPrepTime);
                    var type = Helper.finalOrder.Type;

                    Dictionary<DateTime, IEnumerable<ServiceHour>> slots;
                    // Deli orders use the deli slot call; every other type uses the regular call,
                    // which also takes the reference order id.
                    if (type == OrderType.DeliPickup || type == OrderType.DeliDelivery)
                    {
                        slots = await DataServices.GetDeliServiceTime(Helper.finalOrder.LocationId, prepTime, total, total, type, Helper.finalOrder.DeliveryLocationId);
                    }
                    else
                    {
                        slots = await DataServices.GetRegularServiceTime(Helper.finalOrder.LocationId, prepTime, total, total, type, Helper.finalOrder.DeliveryLocationId, Helper.finalOrder.ReferenceOrderId);
                    }

                    StopLoading();

                    // Sorting by date makes the next-day button step forward in time.
                    _days = slots.OrderBy(d => d.Key).ToList();
                    if (_days.Count == 0)
                    {
                        Toast(Resource.String.service_time_none, ToastType.Error);
                    }
                    // Runs even with no days so the list is cleared and the adapter notified.
                    Draw();
                }
                catch (Exception ex)
                {
                    // Hides the spinner even on failure; the error goes to App Center and the list
                    // stays as it was.
                    StopLoading();
                    Crashes.TrackError(ex);
                }
            });
        }

        /// <summary>
        /// Lists the slots of the day shown, marking the chosen one.
        /// </summary>
        void Draw()
        {
            // Cleared first, so rows of the previous day never remain.
            _adapter.Hours.Clear();
            if (_days.Count > 0)
            {
                var day = _days[_day];
                // Long weekday, month name and day number, in the current culture.
                _dayLabel.Text = day.Key.ToString("dddd, MMMM d");
                foreach (var hour in day.Value)
                {
                    // Each row carries whether it is the chosen slot, for the adapter to mark.
                    _adapter.Hours.Add(new Tuple<ServiceHour, bool>(hour, hour == _selected));
                }
            }
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Called by HoursAdapterV2 with the tapped slot: an available slot becomes the order's
        /// time, and its cost the order's delivery total.
        /// </summary>
        public void SelectTime(ServiceHour hour)
        {
            // Unavailable slots only show the error; the earlier choice and the order stay
            // unchanged.
            if (!hour.IsAvailable)
            {
                Toast(Resource.String.service_time_choose, ToastType.Error);
                return;
            }

            // The time the slot shows: its start for a pickup, its end (by when) for a delivery.
            _selected = hour;
            var type = Helper.finalOrder.Type;
            Helper.finalOrder.DesiredDateTime = type == OrderType.Pickup || type == OrderType.Recovery ? hour.Time : hour.EndTime;
            // The base cost is kept apart from the charged total: ActualCost 5 and AdditionalCost
            // 2 give 5 here and 7 below.
            Helper.finalOrder.OriginalDeliveryTotal = hour.ActualCost;
            Helper.finalOrder.DeliveryTotal = hour.ActualCost + hour.AdditionalCost;
            // Redraws so the mark moves to the new slot.
            Draw();
        }

        void Continue()
        {
            if (_selected == null)
            {
                Toast(Resource.String.service_time_choose, ToastType.Error);
                return;
            }

            // The store location is always the first of the selected business's locations.
            var location = Helper.LastSelectedBusiness.Locations[0];
            // Only the first charity is offered, and only if the location turns charities on.
            if (!_donationOffered && location.ShowCharities && location.Charities.Count > 0)
            {
                // Offered once; continuing again goes on without a donation.
                _donationOffered = true;
                ShowDonations(location.Charities[0]);
                return;
            }

            // PartOfOrder tells the payment screen it runs inside checkout; the location id goes
            // with it.
            var intent = new Intent(this, typeof(PaymentMethodsActivity));
            intent.PutExtra("PartOfOrder", true);
            intent.PutExtra("StoreLocationId", location.Id);
            StartActivity(intent);
        }
    }
}
