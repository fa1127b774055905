// Stands in for Android.Views.InputMethods.InputMethodManager (Mono.Android): the soft keyboard service.
using Android.OS;

namespace Android.Views.InputMethods
{
    /// <summary>
    /// Shows and hides the soft keyboard (the host types instead; hiding does nothing).
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager()
        {
        }

        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            return windowToken != null;
        }
    }

    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2
    }
}
