// Stand-in for Xamarin.Essentials' DeviceInfo (the served package throws off a device): what the
// stand-in phone says about itself.
namespace Xamarin.Essentials
{
    /// <summary>
    /// An operating system family.
    /// </summary>
    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString()
        {
            return name ?? string.Empty;
        }
    }

    /// <summary>
    /// The phone's make and system.
    /// </summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// The phone's model name: the stand-in names itself.
        /// </summary>
        public static string Model => "Android stand-in";

        /// <summary>
        /// The phone's system: Android.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
    }
}
