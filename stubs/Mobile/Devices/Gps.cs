// Device side of the stand-in phone's location: the position the GPS reports, set by the host.
// The app never imports this namespace.
namespace MobileStandIn.Devices
{
    /// <summary>
    /// The phone's GPS: where the phone is and whether location is switched on.
    /// </summary>
    public static class Gps
    {
        /// <summary>
        /// Latitude of the phone; by default a spot in San Juan near the seeded stores.
        /// </summary>
        public static double Latitude { get; set; } = 18.4655;

        /// <summary>
        /// Longitude of the phone.
        /// </summary>
        public static double Longitude { get; set; } = -66.1057;

        /// <summary>
        /// Whether location is switched on in the phone's settings.
        /// </summary>
        public static bool Enabled { get; set; } = true;
    }
}
