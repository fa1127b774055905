/*
 * Base activity that applies the profile's preferred language as the app locale, keeps pre-Android
 * 8.0 devices in portrait, and forwards permission results to Plugin.Permissions. Most lifecycle
 * calls are wrapped in empty catches, so a failing step is skipped silently rather than ending the
 * activity.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Helpers;
using FFImageLoading;
using Java.Lang;
using Java.Util;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Exception = System.Exception;
using Permission = Plugin.Permissions.Abstractions.Permission;
using PermissionsImplementation = Plugin.Permissions.PermissionsImplementation;

namespace CaldeTo.Droid
{
	[Activity(Theme = "@style/MasterDetailTheme")]
	public class BaseActivity : FragmentActivity
	{
		string _locale;
		public bool PreventLeave;


		public BaseActivity()
		{
			try
			{
				// If any part of this chain fails, _locale stays null. The locale step in OnCreate
				// then throws inside its try, and the device default is kept.
				_locale = Helper._fenvolixService.CurrentState.Profile.PreferredLanguage.ToString();
			}
			catch (Exception e)
			{
			}
		}

		public BaseActivity(string locale)
		{
			try
			{
				_locale = locale;
			}
			catch (Exception e)
			{
			}
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			try
			{
				base.OnCreate(savedInstanceState);
			}
			catch
			{
			}

            try
            {
				if (Build.VERSION.SdkInt < BuildVersionCodes.O)
				{
					RequestedOrientation = ScreenOrientation.Portrait;
				}

			}
			catch
			{
			}

			try
			{
				// Sets the process-wide Java default with the country fixed to US, e.g. "es"
				// becomes es_US, then pushes it into this activity's resources.
				Java.Util.Locale.Default = new Java.Util.Locale(_locale, "US");
				Resources.Configuration.Locale = Java.Util.Locale.Default;
				Resources.UpdateConfiguration(Resources.Configuration, Resources.DisplayMetrics);
			}
			catch
			{
			}
		}

		protected override void OnPause()
		{
			try
			{
				base.OnPause();
			}
			catch (Exception e)
			{
			}
		}
		protected override void OnResume()
		{
			try
			{
				base.OnResume(); 
			}
			catch (Exception e)
			{
			}
		}

		public override void OnTrimMemory([GeneratedEnum] Android.Content.TrimMemory level)
		{
			try
			{
				// Runs at every trim level: it clears FFImageLoading's memory cache and forces a
				// full collection. Base is called outside the try, so it always runs.
				ImageService.Instance.InvalidateMemoryCache();
				GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
			}
			catch (Exception e)
			{
			}
			base.OnTrimMemory(level);
		}

		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
		{
			try
			{
				// Plugin.Permissions needs these results to complete its pending request, which
				// CheckPermission awaits.
				PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
			}
			catch (Exception e)
			{
			}
			base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
		}

		/// <summary>
		/// Returns true at once when the permission is already granted. Otherwise it requests the
		/// permission and uses the returned status; if the result lacks this permission, the old
		/// non-granted status is kept, giving false.
		/// </summary>
		public async Task<bool> CheckPermission(Permission permission)
		{
			var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
			if (status != PermissionStatus.Granted)
			{
				if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission))
				{
				}

				var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
				if (results.ContainsKey(permission))
					status = results[permission];
			}

			return status == PermissionStatus.Granted;
		}

	}
}
