// Stand-in for Plugin.Geolocator: the phone's location comes from its GPS, whose position the host
// sets (MobileStandIn.Devices.Gps).
using System;
using System.Threading.Tasks;
using MobileStandIn.Devices;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    /// <summary>
    /// A geographic position.
    /// </summary>
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    /// <summary>
    /// Reads the phone's location.
    /// </summary>
    public interface IGeolocator
    {
        bool IsGeolocationAvailable { get; }

        bool IsGeolocationEnabled { get; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }
}

namespace Plugin.Geolocator
{
    /// <summary>
    /// Entry point of the plugin.
    /// </summary>
    public static class CrossGeolocator
    {
        static readonly IGeolocator current = new GeolocatorImplementation();

        /// <summary>
        /// The phone's geolocator.
        /// </summary>
        public static IGeolocator Current => current;
    }

    /// <summary>
    /// The geolocator over the phone's GPS.
    /// </summary>
    internal class GeolocatorImplementation : IGeolocator
    {
        /// <summary>
        /// The phone has a GPS.
        /// </summary>
        public bool IsGeolocationAvailable => true;

        /// <summary>
        /// Whether location is switched on.
        /// </summary>
        public bool IsGeolocationEnabled => Gps.Enabled;

        /// <summary>
        /// The GPS fix, or null when location is switched off.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            if (!Gps.Enabled)
            {
                return Task.FromResult<Position>(null);
            }
            return Task.FromResult(new Position(Gps.Latitude, Gps.Longitude));
        }
    }
}
