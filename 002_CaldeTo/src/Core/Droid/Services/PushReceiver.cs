/*
 * Listens for the C2DM receive broadcast and records each one as a PushPresented interaction
 * tagged with the shared Id. It records locally and, when online, also on the server.
 */
using System;
using System.Collections.Generic;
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
using Firebase.Messaging;

namespace CaldeTo.Core.Droid.Services
{
	[BroadcastReceiver]
	[IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
	public class PushReceiver : BroadcastReceiver
	{
		// Written by MyFirebaseMessagingService: the data message's push-id, or empty for
		// notification payloads. It is null until first written.
		public static string Id; 
		public override void OnReceive(Context context, Intent intent)
		{
			// OnReceive returns at once and the reporting runs on a background task, so send
			// failures are tracked, not thrown. The Id used is whatever is set when the task runs.
			Task.Run(async () =>
			{
				var interaction = new GenericInteraction { Type = InteractionType.PushPresented, Data = Id };
				DataServices.RegisterInteraction(InteractionType.PushPresented, new Dictionary<string, string> { { "PushId", Id } });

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
		}
	}
}
