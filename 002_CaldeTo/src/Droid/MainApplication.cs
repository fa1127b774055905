using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Telephony;
using CaldeTo.Core.Client.Models;
using CaldeTo.Core.Client.Requests;
using CaldeTo.Core.Client.Services;
using CaldeTo.Core.Droid.Utilities;
using CaldeTo.Core.Helpers;
using CaldeTo.Droid.Activities.Shared;
using Microsoft.AppCenter.Crashes;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Essentials;

namespace CaldeTo.Droid
{
    /// <summary>
    /// The app process: created once before any screen. It opens the settings store, measures the
    /// screen and creates the service session that every screen uses through Helper.
    /// </summary>
    [Application]
    public class MainApplication : Application
    {
        /// <summary>
        /// The gateway key sent as Ocp-Apim-Subscription-Key; set per deployment, like the
        /// x-api-key placeholder the service sends.
        /// </summary>
        const string SubscriptionKey = "YOUR_SUBSCRIPTION_KEY";

        /// <summary>
        /// The app's settings store (tokens, state, API address, cart and order).
        /// </summary>
        public static ISettings _settingsService;

        /// <summary>
        /// Screen size in pixels, read when the app starts.
        /// </summary>
        public static int ScreenHeight;
        public static int ScreenWidth;

        /// <summary>
        /// True until the splash screen has handed over to the first screen.
        /// </summary>
        public static bool Startup = true;

        /// <summary>
        /// Settings key of the push token, which the push service hands over only when it changes.
        /// </summary>
        const string PushTokenKey = "pushToken";

        /// <summary>
        /// The push address this device got from the push service, kept in the settings; null
        /// until one arrives.
        /// </summary>
        public static string PushToken
        {
            get => _settingsService?.GetValueOrDefault(PushTokenKey, (string)null);
            set => _settingsService?.AddOrUpdateValue(PushTokenKey, value);
        }

        public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            Startup = true;
            _settingsService = CrossSettings.Current;

            var metrics = Resources.DisplayMetrics;
            ScreenHeight = metrics.HeightPixels;
            ScreenWidth = metrics.WidthPixels;

            // The settings utility is also the store behind Settings, so Helper.ApiUrl reads the
            // API address kept in the settings.
            var settingsUtility = new SettingsUtility();
            Settings.Store = settingsUtility;

            Helper._fenvolixService = new FenvolixService(
                new CredentialUtility(),
                settingsUtility,
                new LocationUtility(),
                ReadDeviceValue(() => DeviceInfo.Model),
                ReadDeviceValue(() => Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId)),
                ReadDeviceValue(() => DeviceInfo.Platform.ToString()),
                ReadDeviceValue(() => (GetSystemService(TelephonyService) as TelephonyManager)?.NetworkOperatorName),
                ReadDeviceValue(() => global::Version.Plugin.CrossVersion.Current.Version),
                ReadDeviceValue(GetMacAddress),
                ReadDeviceValue(GetIpAddress),
                SubscriptionKey);

            // A refused token refresh has already signed the user out: the sign-in screen replaces
            // whatever screen is open.
            Helper._fenvolixService.RefreshTokenExpired += (sender, e) =>
                StartActivity(new Intent(this, typeof(LoginActivity)).AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask));
        }

        /// <summary>
        /// Stores the device's push address on the signed-in user's profile (PushChannel), so the
        /// service can reach this device. Does nothing without a token or a session, or when the
        /// profile already holds this token. The update is sent in the background.
        /// </summary>
        public static void SendPushRegistrationToServer()
        {
            try
            {
                var service = Helper._fenvolixService;
                var token = PushToken;

                if (string.IsNullOrEmpty(token) || service == null || !service.IsAuthenticated)
                {
                    return;
                }

                var profile = service.CurrentState.Profile;

                if (profile == null || profile.PushChannel == token)
                {
                    return;
                }

                profile.PushChannel = token;

                Task.Run(async () =>
                {
                    try
                    {
                        await service.SendAsync<UpdateUserProfileRequest, MeUser>(new UpdateUserProfileRequest(profile));
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// A device value for the request headers; empty when the device cannot tell.
        /// </summary>
        static string ReadDeviceValue(Func<string> read)
        {
            try
            {
                return read() ?? string.Empty;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// The hardware address of the first network interface that is up, as 12 hex digits.
        /// </summary>
        static string GetMacAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .FirstOrDefault(a => !string.IsNullOrEmpty(a));
        }

        /// <summary>
        /// The first IPv4 address of a network interface that is up, other than loopback.
        /// </summary>
        static string GetIpAddress()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString())
                .FirstOrDefault();
        }
    }
}
