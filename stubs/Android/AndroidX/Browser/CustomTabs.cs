// Stands in for AndroidX.Browser.CustomTabs.CustomTabsIntent (Xamarin.AndroidX.Browser): opens a URL in the
// browser. LaunchUrl hands the URL to the phone as an ACTION_VIEW intent, which the stand-in device shows as
// another app opening it.
using Android.Content;

namespace AndroidX.Browser.CustomTabs
{
    /// <summary>
    /// An intent that shows a URL in a browser tab.
    /// </summary>
    public sealed class CustomTabsIntent : Java.Lang.Object
    {
        readonly Intent _intent;

        CustomTabsIntent(Intent intent)
        {
            _intent = intent;
        }

        /// <summary>
        /// Opens the URL: the intent, with the URL as its data, is started from the context.
        /// </summary>
        public void LaunchUrl(Context context, Android.Net.Uri url)
        {
            _intent.Data = url;
            context.StartActivity(_intent);
        }

        /// <summary>
        /// Builds a CustomTabsIntent.
        /// </summary>
        public sealed class Builder : Java.Lang.Object
        {
            public Builder()
            {
            }

            public CustomTabsIntent Build()
            {
                return new CustomTabsIntent(new Intent { Action = Intent.ActionView });
            }
        }
    }
}
