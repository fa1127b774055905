/*
 * Receives Firebase Cloud Messaging traffic and turns each message into a local Android
 * notification. OnMessageReceived branches on payload shape: a notification payload is recorded as
 * presented, while a data payload is unpacked key by key into text, image URL, redirect, sound and
 * push id. Along the way it writes shared statics (PushReceiver.Id, General.PushRedirect,
 * Helper.Sound) that other code reads later. Both SendNotification overloads build the same
 * notification on channel "syvatorId", and the second also adds a downloaded image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Widget;
using Firebase.Messaging;
using AndroidX.Core.App;
using CaldeTo.Core.Client.Enums;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Responses;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Core.Data;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid;
using CaldeTo.Droid.Helpers;

namespace CaldeTo.Core.Droid.Services
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	public class MyFirebaseMessagingService : FirebaseMessagingService
	{
		const string TAG = "MyFirebaseMsgService";
		// Any exception in either branch is reported to App Center, so a malformed message shows
		// nothing instead of crashing the service.
		public override void OnMessageReceived(RemoteMessage message)
		{
			try
			{
				if (message.GetNotification() != null)
				{
					// A notification payload carries no push id, so the id that PushReceiver
					// reports is reset to empty.
					PushReceiver.Id = "";
					// Runs off the calling thread. The interaction is always registered locally,
					// then posted to the server only when connectivity is reported; send failures
					// are tracked rather than thrown.
					Task.Run(async () =>
					{
						var interaction = new GenericInteraction { Type = InteractionType.PushPresented, Data = message.GetNotification().Body };
						DataServices.RegisterInteraction(InteractionType.PushPresented, new Dictionary<string, string> { { "PushMessage", message.GetNotification().Body } });

						if (Helper.HasInternetConnectivity)
						{
							try
							{
								await Helper._fenvolixService.SendAsync(new CreatePushInteractionRequest(interaction));
							}
							catch (Exception e)
							{
								Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
							}
						}
					});
					SendNotification(message.GetNotification().Body, "");
				}
				else
				{
					// This read has no try of its own, so a failure reading "message" goes to the
					// outer catch and no notification is shown.
					var txt = message.Data["message"];
					var img = "";
					// Optional keys: when a read throws, the value stays empty.
					try { img = message.Data["image"]; } catch (Exception) { }
					var red = "";
					try
					{
						red = message.Data["redirect"];
						// A missing redirect is stored as "-1", overwriting the previous message's
						// value.
						General.PushRedirect = red;
					}
					catch (Exception)
					{
						General.PushRedirect = "-1";
					}

					var sound = "";
					try
					{
						sound = message.Data["sound"];
						// Helper.Sound keeps the raw value while the local copy loses ".mp3". For
						// example, "chaching.mp3" is stored whole and becomes "chaching", the only
						// value that SendNotification gives a custom sound.
						Helper.Sound = sound;
						sound = sound.Replace(".mp3", "");
					}
					catch (Exception) { }

					var pushId = "";
					try { pushId = message.Data["push-id"]; } catch (Exception) { }
					// Stored in the static that PushReceiver.OnReceive reports; an absent key
					// stores an empty string.
					PushReceiver.Id = pushId;
					DataServices.RegisterInteraction(InteractionType.PushOpened, new Dictionary<string, string> { { "PushId", pushId } });
					Task.Run(async () => 
					{
						var interaction = new GenericInteraction { Type = InteractionType.PushOpened, Data = txt, ItemId = pushId };

						if (Helper.HasInternetConnectivity)
						{
						}
					});


					// Picks the overload. Text alone uses the plain notification, and text plus an
					// image URL downloads the image. With empty text, the first value in the data
					// map is shown instead.
					if (!string.IsNullOrEmpty(txt) && string.IsNullOrEmpty(img))
					{
						SendNotification(txt, sound);
					}
					else if (!string.IsNullOrEmpty(txt) && !string.IsNullOrEmpty(img))
					{
						SendNotification(txt, img, sound);
					}
					else
					{
						SendNotification(message.Data.Values.First(), sound);
					}
				}
			}
            catch (Exception e)
            {
				Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
            }
		}

		void SendNotification(string messageBody, string sound)
		{
			try
			{
				// On Android 8.0 and later, the builder's channel id must match the channel
				// created below, or the notification is not shown.
				var builder = new NotificationCompat.Builder(this.ApplicationContext, "syvatorId");

				var intent = new Intent(this.ApplicationContext, typeof(SplashActivity));
				intent.AddFlags(ActivityFlags.ClearTop);
				intent.PutExtra("TITLE", "Syvator ToGo");
				intent.PutExtra("MESSAGE", messageBody);
				// Request code 0 with CancelCurrent replaces any earlier pending intent, so
				// tapping opens SplashActivity with the newest MESSAGE extra.
				var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.CancelCurrent);

				var style = new NotificationCompat.BigTextStyle();
				style.BigText(messageBody);

				var customView = new RemoteViews(this.PackageName, Resource.Layout.NotificationTemplate);
				customView.SetTextViewText(Resource.Id.TextView, messageBody);

				builder.SetCustomBigContentView(customView);
				builder.SetContentIntent(pendingIntent);
				builder.SetSmallIcon(Resource.Drawable.Icon);
				builder.SetContentTitle("Syvator ToGo");
				builder.SetContentText(messageBody);
				// 2 is NotificationCompat.PriorityMax. SetDefaults(0) turns off default sound,
				// vibration and lights, so only the chaching sound below can play.
				builder.SetPriority(2);
				builder.SetAutoCancel(true);
				builder.SetDefaults(0);

				builder.SetGroup("CaldeToNotif");


				// Only the exact value "chaching" adds a sound, read from the app's raw resource
				// by resource id.
				if (!string.IsNullOrEmpty(sound) && sound == "chaching")
				{
					Android.Net.Uri uri = Android.Net.Uri.Parse($"{Android.Content.ContentResolver.SchemeAndroidResource}://{this.PackageName}/Raw/{Resource.Raw.chaching}");
					builder.SetSound(uri);
				}

				var notificationManager = (NotificationManager)GetSystemService(NotificationService);

				//Checking if Android version is at least 8.0 then create notification channel 
				if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
				{

					// Recreated on every call with the same id. Android keeps an existing
					// channel's sound and importance, so the sound set when the channel is first
					// created stays in force.
					NotificationChannel channel = new NotificationChannel("syvatorId", "Syvator ToGo", NotificationImportance.Max);

					channel.EnableLights(true);
					//Notification color in led
					channel.LightColor = (int)Color.Red;

					if (!string.IsNullOrEmpty(sound) && sound == "chaching")
					{
						Android.Net.Uri uri = Android.Net.Uri.Parse($"{Android.Content.ContentResolver.SchemeAndroidResource}://{this.PackageName}/Raw/{Resource.Raw.chaching}");
						AudioAttributes attributes = new AudioAttributes.Builder()
							 .SetContentType(AudioContentType.Sonification)
							 .SetUsage(AudioUsageKind.Notification)
							 .Build();
						channel.SetSound(uri, attributes);
						channel.SetBypassDnd(true);
					}
					notificationManager.CreateNotificationChannel(channel);

				}

				// Id 0 is shared by both overloads, so each new notification replaces the one
				// already shown.
				notificationManager.Notify(0, builder.Build());
			}
			catch (Exception e)
			{
				Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
			}
		}

		// Downloads and decodes the image on the calling thread. Only IOException is caught and
		// gives null; other failures reach the caller's catch.
		public Bitmap GetBitmapFromURL(string strURL)
		{
			try
			{
				Java.Net.URL url = new Java.Net.URL(strURL);
				Java.Net.HttpURLConnection connection = (Java.Net.HttpURLConnection)url.OpenConnection();
				connection.DoInput = true;
				connection.Connect();
				System.IO.Stream input = connection.InputStream;
				Bitmap bitmap = BitmapFactory.DecodeStream(input);
				return bitmap;
			}
			catch (Java.IO.IOException ex)
			{
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
				return null;
			}
		}
		void SendNotification(string messageBody, string imageUrl, string sound)
		{
			try
			{
				var builder = new NotificationCompat.Builder(this.ApplicationContext, "syvatorId");

				var intent = new Intent(this.ApplicationContext, typeof(SplashActivity));
				intent.AddFlags(ActivityFlags.ClearTop);
				intent.PutExtra("TITLE", "Syvator ToGo");
				intent.PutExtra("MESSAGE", messageBody);
				// SetFlags overwrites the ClearTop added above, leaving ClearTop and SingleTop.
				intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
				var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.CancelCurrent);

				// A null bitmap from a failed download is still passed to the image view and the
				// large icon.
				var img = GetBitmapFromURL(imageUrl);

				var customView = new RemoteViews(this.PackageName, Resource.Layout.NotificationTemplate);
				customView.SetImageViewBitmap(Resource.Id.imgView, img);
				customView.SetTextViewText(Resource.Id.TextView, messageBody);

				builder.SetCustomBigContentView(customView);
				builder.SetContentIntent(pendingIntent);
				builder.SetSmallIcon(Resource.Drawable.Icon);
				builder.SetLargeIcon(img);
				builder.SetContentTitle("Syvator ToGo");
				builder.SetContentText(messageBody);
				builder.SetPriority(2);
				builder.SetAutoCancel(true);
				builder.SetDefaults(0);

				builder.SetGroup("CaldeToNotif");
				if (!string.IsNullOrEmpty(sound) && sound == "chaching")
				{
					Android.Net.Uri uri = Android.Net.Uri.Parse($"{Android.Content.ContentResolver.SchemeAndroidResource}://{this.PackageName}/Raw/{Resource.Raw.chaching}");
					builder.SetSound(uri);
				}
				var notificationManager = (NotificationManager)GetSystemService(NotificationService);

				//Checking if Android version is at least 8.0 then create notification channel 
				if ((int)Android.OS.Build.VERSION.SdkInt >= 26)
				{

					NotificationChannel channel = new NotificationChannel("syvatorId", "Syvator ToGo", NotificationImportance.Max);

					channel.EnableLights(true);
					//Notification color in led
					channel.LightColor = (int)Color.Red;

					if (!string.IsNullOrEmpty(sound) && sound == "chaching")
					{
						Android.Net.Uri uri = Android.Net.Uri.Parse($"{Android.Content.ContentResolver.SchemeAndroidResource}://{this.PackageName}/Raw/{Resource.Raw.chaching}");
						AudioAttributes attributes = new AudioAttributes.Builder()
							 .SetContentType(AudioContentType.Sonification)
							 .SetUsage(AudioUsageKind.Notification)
							 .Build();
						channel.SetSound(uri, attributes);
						channel.SetBypassDnd(true);
					}
					notificationManager.CreateNotificationChannel(channel);

				}

				notificationManager.Notify(0, builder.Build());
			}
			catch (Exception e)
			{
				Microsoft.AppCenter.Crashes.Crashes.TrackError(e);
			}
		}
		// New tokens go to MainApplication, which stores and sends them; failures here are
		// swallowed without being reported.
		public override void OnNewToken(string token)
		{
			try
			{
				SendRegistrationToServer(token);
			}
			catch (Exception e)
			{
			}
		}

		public void SendRegistrationToServer(string token)
		{
			try
			{
				MainApplication.PushToken = token;
				MainApplication.SendPushRegistrationToServer();
			}
			catch (Exception e)
			{
			}
		}

	}
}
