using System;
using Android.App;
using Android.OS;
using Android.Widget;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;

namespace CaldeTo.Droid.Activities.User
{
    /// <summary>
    /// Staff screen for push notifications, opened from the home screen: the marketing pushes,
    /// each as a notification row with its message in the user's language, its delivery date and
    /// its status.
    /// </summary>
    [Activity(Label = "Syvator ToGo")]
    public class PushNotificationsActivity : SyvatorActivity
    {
        LinearLayout pushNotificationsLayout;

        public PushNotificationsActivity()
        {
            ShowTopBar = true;
            ShowProfile = false;
            ShowBackButton = true;
            BarTitleResource = Resource.String.title_push_notifications;
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var view = LayoutInflater.Inflate(Resource.Layout.activity_push_notifications, null, false);
            ContentView.AddView(view);
            pushNotificationsLayout = FindViewById<LinearLayout>(Resource.Id.pushNotificationsLayout);

            // The lambda is async. Its rows are added after the fetch, and the await resumes on
            // the UI thread, so adding views there works.
            RunOnUiThread(async () =>
            {
                try
                {
                    StartLoading();
                    var pushes = await DataServices.FetchPushNotifications();
                    StopLoading();

                    foreach (var push in pushes)
                    {
                        var row = LayoutInflater.Inflate(Resource.Layout.item_notification_list, pushNotificationsLayout, false);
                        // Only English gets MessageENG; any other preferred language shows
                        // MessageSPA.
                        row.FindViewById<TextView>(Resource.Id.message).Text = Helper._fenvolixService.CurrentState.Profile.PreferredLanguage == Language.en ? push.MessageENG : push.MessageSPA;
                        var delivery = push.DeliveryDate.ToAstTime();
                        // Each row reads as the short date, the short time, " - " and the status.
                        row.FindViewById<TextView>(Resource.Id.timeLbl).Text = delivery.ToShortDateString() + " " + delivery.ToShortTimeString() + " - " + push.Status;
                        pushNotificationsLayout.AddView(row);
                    }
                }
                catch (Exception ex)
                {
                    // An exception after StartLoading skips the StopLoading above.
                    StopLoading();
                    Crashes.TrackError(ex);
                }
            });
        }
    }
}
