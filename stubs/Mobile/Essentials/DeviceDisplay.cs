// Stand-in for Xamarin.Essentials' DeviceDisplay (the served package throws off a device): the
// phone's main display, read from the Android stand-in's display metrics.
namespace Xamarin.Essentials
{
    /// <summary>
    /// How the display is held.
    /// </summary>
    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    /// <summary>
    /// Size (in pixels) and orientation of a display.
    /// </summary>
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Orientation = orientation;
        }

        public double Width { get; }

        public double Height { get; }

        public DisplayOrientation Orientation { get; }
    }

    /// <summary>
    /// The phone's display.
    /// </summary>
    public static class DeviceDisplay
    {
        /// <summary>
        /// The main display as it is now; it is held in portrait when it is taller than wide.
        /// </summary>
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var metrics = Android.App.Application.Context.Resources.DisplayMetrics;
                return new DisplayInfo(metrics.WidthPixels, metrics.HeightPixels,
                    metrics.HeightPixels >= metrics.WidthPixels ? DisplayOrientation.Portrait : DisplayOrientation.Landscape);
            }
        }
    }
}
