// Stand-in for the Facebook SDK (Xamarin.Facebook): no one is signed in to Facebook on the
// stand-in phone, so app events are only written to the phone's log and sent nowhere. The sign-in,
// share and app-link namespaces are only imported by the app and hold no public type here.
using Android.Content;
using Android.OS;

namespace Xamarin.Facebook.AppEvents
{
    /// <summary>
    /// Logs app events for Facebook analytics.
    /// </summary>
    public class AppEventsLogger : Java.Lang.Object
    {
        AppEventsLogger()
        {
        }

        /// <summary>
        /// A logger for the app of this context.
        /// </summary>
        public static AppEventsLogger NewLogger(Context context)
        {
            return new AppEventsLogger();
        }

        /// <summary>
        /// Writes the event to the log; with no Facebook session it goes no further.
        /// </summary>
        public void LogEvent(string eventName, Bundle parameters)
        {
            Android.Util.Log.Info("AppEvents", "not signed in to Facebook; event kept local: " + eventName);
        }
    }

    /// <summary>
    /// Names of the standard app events.
    /// </summary>
    public static class AppEventsConstants
    {
        public const string EventNameAddedToCart = "fb_mobile_add_to_cart";
    }
}

namespace Xamarin.Facebook.Login.Widget
{
    internal static class LoginWidgetNamespace
    {
    }
}

namespace Xamarin.Facebook.Share.Model
{
    internal static class ShareModelNamespace
    {
    }
}

namespace Xamarin.Facebook.Share.Widget
{
    internal static class ShareWidgetNamespace
    {
    }
}

namespace Xamarin.Facebook.Applinks
{
    internal static class ApplinksNamespace
    {
    }
}
