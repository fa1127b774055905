// Stand-in for Plugin.CurrentActivity: the current activity is the screen in front on the stand-in
// phone (the Android stand-in's device).
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    /// <summary>
    /// Follows the screen in front.
    /// </summary>
    public interface ICurrentActivity
    {
        Activity Activity { get; }

        void Init(Activity activity, Bundle bundle);
    }

    /// <summary>
    /// Entry point of the plugin.
    /// </summary>
    public static class CrossCurrentActivity
    {
        static readonly ICurrentActivity current = new CurrentActivityImplementation();

        /// <summary>
        /// The follower of the screen in front.
        /// </summary>
        public static ICurrentActivity Current => current;
    }

    /// <summary>
    /// Reads the screen in front from the device.
    /// </summary>
    internal class CurrentActivityImplementation : ICurrentActivity
    {
        Activity first;

        /// <summary>
        /// The screen in front, else the one passed to Init.
        /// </summary>
        public Activity Activity => AndroidStandIn.Device.TopActivity ?? first;

        /// <summary>
        /// Starts following from the app's first screen.
        /// </summary>
        public void Init(Activity activity, Bundle bundle)
        {
            first = activity;
        }
    }
}
