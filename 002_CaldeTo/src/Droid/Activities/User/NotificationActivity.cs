/*
 * Shows the user's notifications in pages of 15 and opens a popup for the one tapped.
 * NotificationActivity fetches each page through DataServices.FetchUserNotifications and appends
 * it to the collection held by NotificationsAdapter, then refreshes the list. The adapter turns
 * each notification into a row with an icon, a title, a relative age and a tap handler.
 * Pull-to-refresh and every resume reset to page 0 and clear the list. Reaching the bottom fetches
 * the next page, but only while the last page came back full and no fetch is running; the
 * _loadMore and _loadingItems flags shared with SetNotification enforce this.
 */
using System;
using FFImageLoading;
using FFImageLoading.Transformations;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using AndroidX.RecyclerView.Widget;
using Android.Content.Res;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Graphics.Drawables.Shapes;
using Notification = CaldeTo.Core.Client.Models.Notification;

namespace CaldeTo.Droid.Activities.User
{
    public class NotificationsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The activity owns the contents of this collection: it appends pages and calls
        /// NotifyDataSetChanged. The adapter only reads it by index.
        /// </summary>
        public ObservableCollection<Notification> Notifications;

        /// <summary>
        /// Supplies string resources and ShowFullPagePopup, which a tap on a row opens.
        /// </summary>
        SyvatorActivity _context;

        public NotificationsAdapter(ObservableCollection<Notification> notifications, SyvatorActivity context)
        {
            Notifications = notifications;
            _context = context;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_notification_list, parent, false);
            // No click handler is attached here, because each bind has to capture its own
            // notification, title and date.
            NotificcationViewHolder vh = new NotificcationViewHolder(view);

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                NotificcationViewHolder vh = holder as NotificcationViewHolder;
                var notification = Notifications[position];
                vh.previewLbl.Text = notification.Message;
                // ElapsedTime subtracts this from DateTime.UtcNow, so the creation date is
                // converted to UTC first to keep both sides in the same zone.
                vh.timeLbl.Text = ElapsedTime(notification.CreationDate.ToUniversalTime());
                if (notification.ExpirationDate > DateTime.UtcNow)
                {
                    vh.container.SetBackgroundColor(Color.ParseColor("#ffffff"));
                }
                string title = "";

                try
                {
                    // The type picks the row icon and a localized popup title. Other and
                    // Discountcode share the NotificationNewDiscount title. An unlisted type keeps
                    // an empty title and leaves the image unchanged. Exceptions in this block are
                    // swallowed, so the date and the tap handler are still set.
                    switch (notification.Type)
                    {
                        case UserNotificationType.Other:
                            vh.typeImage.SetImageResource(Resource.Mipmap.iconmonstr_facebook_like_1_2);
                            title = _context.Resources.GetString(Resource.String.NotificationNewDiscount);
                            break;
                        case UserNotificationType.Product:
                            vh.typeImage.SetImageResource(Resource.Mipmap.iconmonstr_clothing_19_1_2);
                            title = _context.Resources.GetString(Resource.String.NotificationNewProduct);
                            break;
                        case UserNotificationType.Coupon:
                            vh.typeImage.SetImageResource(Resource.Mipmap.iconmonstr_shopping_coupon_1_2);
                            title = _context.Resources.GetString(Resource.String.NotificationNewCoupon);
                            break;
                        case UserNotificationType.Money:
                            vh.typeImage.SetImageResource(Resource.Mipmap.iconmonstr_money_13_1);
                            title = _context.Resources.GetString(Resource.String.NotificationNewPromotion);
                            break;
                        case UserNotificationType.Card:
                            vh.typeImage.SetImageResource(Resource.Mipmap.iconmonstr_credit_card_6_1_2);
                            title = _context.Resources.GetString(Resource.String.NotificationCardApproved);
                            break;
                        case UserNotificationType.Certificate:
                            vh.typeImage.SetImageResource(Resource.Mipmap.iconmonstr_circle_certificate_of_reversement_1);
                            title = _context.Resources.GetString(Resource.String.NotificationNewGiftCertificate);
                            break;
                        case UserNotificationType.Discountcode:
                            vh.typeImage.SetImageResource(Resource.Mipmap.iconmonstr_secretary_3_1_2);
                            title = _context.Resources.GetString(Resource.String.NotificationNewDiscount);
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    
                }
                    
                // Popup date text is built from ToAstTime in the current culture's short date and
                // time formats, for example a date followed by a time separated by one space.
                var fecha = $"{notification.CreationDate.ToAstTime().ToShortDateString()} {notification.CreationDate.ToAstTime().ToShortTimeString()}";
                // Notifications with media open a popup that has neither a title nor a date.
                if (!string.IsNullOrEmpty(notification.MediaUrl))
                {
                    title = "";
                    fecha = "";
                }
                vh.container.Clickable = true;
                // The previous bind's handler is removed first, so a tap opens only the
                // notification bound now.
                if (vh.ContainerHandler != null)
                    vh.container.Click -= vh.ContainerHandler;
                // The lambda captures this bind's notification, title and fecha, which is why it
                // is rebuilt on every bind rather than once per holder.
                vh.ContainerHandler = (sender, e) =>
                {
                    if (string.IsNullOrEmpty(notification.MediaUrl))
                    {
                        // Without media, the popup uses the oval drawable and a fixed opacity of
                        // 0.4; the media branch below uses the notification's own Opacity.
                        _context.ShowFullPagePopup(Resource.Drawable.oval, title, $"{fecha}", $"{notification.Message}", (decimal).4, notification.ActionName, notification.Action);
                    }
                    else
                    {
                        _context.ShowFullPagePopup(notification.MediaUrl, title, $"{fecha}", notification.Message, notification.Opacity, notification.ActionName, notification.Action);
                    }
                };
                vh.container.Click += vh.ContainerHandler;
            }
            catch (Exception e)
            {
                // Any failure outside the type switch is reported to App Center Crashes and leaves
                // the row partly bound.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
        }

        public override int ItemCount
        {
            get
            {
                return Notifications.Count;
            }
        }

        /// <summary>
        /// Picks the largest unit whose threshold the span reaches (365-day years, 30-day months,
        /// 7-day weeks, days, hours, then minutes) and truncates the count. The singular string is
        /// used when the count is not above 1. For example, 400 days gives 400 / 365 = 1, so
        /// YearAgo is used with 1. 75 days gives 2, so MonthsAgo is used. Under a minute gives
        /// MinuteAgo with 0. A creation date later than now gives a negative span, which lands in
        /// the minutes branch.
        /// </summary>
        string ElapsedTime(DateTime initialDate)
        {
            var t = DateTime.UtcNow - initialDate;
            if (t.TotalDays >= 365)
            {
                // The cast binds before the division, so this is integer division of the whole
                // days: 729 days gives 1, not 1.99.
                var c = (int)t.TotalDays / 365;
                if (c > 1)
                {
                    return String.Format(_context.Resources.GetString(Resource.String.YearsAgo), c);
                }
                return String.Format(_context.Resources.GetString(Resource.String.YearAgo), c);
            }
            else if (t.TotalDays >= 30)
            {
                var c = (int)t.TotalDays / 30;
                if (c > 1)
                {
                    return String.Format(_context.Resources.GetString(Resource.String.MonthsAgo), c);
                }
                return String.Format(_context.Resources.GetString(Resource.String.MonthAgo), c);
            }
            else if (t.TotalDays >= 7)
            {
                var c = (int)t.TotalDays / 7;
                if (c > 1)
                {
                    return String.Format(_context.Resources.GetString(Resource.String.WeeksAgo), c);
                }
                return String.Format(_context.Resources.GetString(Resource.String.WeekAgo), c);
            }
            else if (t.TotalDays >= 1)
            {
                if ((int)t.TotalDays > 1)
                {
                    return String.Format(_context.Resources.GetString(Resource.String.DaysAgo), (int)t.TotalDays);
                }
                return String.Format(_context.Resources.GetString(Resource.String.DayAgo), (int)t.TotalDays);
            }
            else if (t.TotalHours >= 1)
            {
                if ((int)t.TotalHours > 1)
                {
                    return String.Format(_context.Resources.GetString(Resource.String.HoursAgo), (int)t.TotalHours);
                }
                return String.Format(_context.Resources.GetString(Resource.String.HourAgo), (int)t.TotalHours);
            }
            else
            {
                if ((int)t.TotalMinutes > 1)
                {
                    return String.Format(_context.Resources.GetString(Resource.String.MinutesAgo), (int)t.TotalMinutes);
                }
                return String.Format(_context.Resources.GetString(Resource.String.MinuteAgo), (int)t.TotalMinutes);
            }
        }
   
    }

    [Activity(Label = "Syvator ToGo")]
    public class NotificationActivity : SyvatorActivity
    {
        /// <summary>
        /// _page is the zero-based page index sent to the service, and _size is the page length.
        /// _loadingItems is true while a fetch runs. _loadMore turns false once a page comes back
        /// short.
        /// </summary>
        private RecyclerView _notificationsContainer;
        NotificationsAdapter NotificationsAdapter;
        int _page;
        int _size = 15;
        bool _loadingItems;
        bool _loadMore = true;

        public NotificationActivity() : base()
        {
            // These flags configure the bars drawn by the SyvatorActivity base class around
            // ContentView.
            ShowTopBar = true;
            ShowProfile = false;
            ShowBottomBar = true;
            BarTitleResource = Resource.String.NotificationTitle;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            
            var productsView = LayoutInflater.Inflate(Resource.Layout.item_notification_container, null, false);
            ContentView.AddView(productsView);

            _notificationsContainer = FindViewById<RecyclerView>(Resource.Id.notifications_container);
            // The adapter starts empty; the first page is loaded by OnResume, which Android calls
            // after OnCreate.
            NotificationsAdapter = new NotificationsAdapter(new ObservableCollection<Notification>(), this);
            _notificationsContainer.SetAdapter(NotificationsAdapter);
            var mLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            _notificationsContainer.SetLayoutManager(mLayoutManager);

            var refresher = FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swipeRefresher);
            // When offline, this shows a toast and returns before anything is cleared, so the
            // current list stays.
            refresher.Refresh += async (sender, e) =>
            {
                if (!Helper.HasInternetConnectivity)
                {
                    Toast(Resource.String.Network_Connectivity_error, ToastType.Error);
                    return;
                }
                // The page index is reset and the list cleared before the fetch, so page 0
                // replaces the rows instead of being appended after them.
                _page = 0;
                NotificationsAdapter.Notifications.Clear();                
                await SetNotification();

                // The spinner is turned off only after the fetch has finished, on both its success
                // and its error paths.
                refresher.Refreshing = false;
            };
            try
            {
                // ScrollChange fires many times per scroll. CanScrollVertically(1) is false only
                // at the bottom. _loadingItems blocks a second fetch while one is running, because
                // SetNotification sets it before its first await. _loadMore stops paging after a
                // short page.
                _notificationsContainer.ScrollChange += async (sender, e) =>
                {
                    if (!_notificationsContainer.CanScrollVertically(1) && _loadMore && !_loadingItems)
                    {
                        _page++;
                        await SetNotification();
                    }
                };
            }
            catch (Exception ex)
            {

            }

        }

        protected override async void OnResume()
        {
            base.OnResume();

            // This runs on every resume; like a refresh, it empties the list and loads page 0
            // again, so the shown notifications are not appended a second time.
            _page = 0;
            NotificationsAdapter.Notifications.Clear();
            await SetNotification();
        }

        /// <summary>
        /// Appends one page (_page, _size) to the adapter's collection. It holds _loadingItems and
        /// PreventLeave true for the duration of the fetch and resets both afterwards.
        /// </summary>
        async Task SetNotification()
        {
            _loadingItems = true;
            PreventLeave = true;
            try
            {
                StartLoading();
                var resultado = await DataServices.FetchUserNotifications(_page, _size);
                // A full page of 15 keeps paging on, while 9 items ends it. When the last page is
                // exactly full, one more request is made and returns nothing, which then sets this
                // false.
                _loadMore = resultado.Count == _size;
                foreach (var item in resultado)
                {
                    NotificationsAdapter.Notifications.Add(item);
                }
                // The adapter does not observe the collection, so this call is what makes the
                // appended items appear.
                NotificationsAdapter.NotifyDataSetChanged();

                StopLoading();
            }
            catch (Exception e)
            {
                // On failure, nothing is added, _loadMore keeps its previous value, and the error
                // is not reported.
                StopLoading();
            }

            // The flags are reset after the try and catch, so both the success and failure paths
            // release the scroll guard.
            PreventLeave = false;
            _loadingItems = false;
        }
    }
}
