using System;
using System.Threading.Tasks;
using CaldeTo.Core.Client.Utilities;
using CaldeTo.Core.Helpers;
using Microsoft.AppCenter.Crashes;
using Plugin.Geolocator;

namespace CaldeTo.Core.Droid.Utilities
{
    /// <summary>
    /// Reads the phone's position for the requests' location header.
    /// </summary>
    public class LocationUtility : ILocationUtility
    {
        /// <summary>
        /// Puts the current position into Helper.currentLat/currentLon. False, with the last
        /// position kept, when location is off or no fix comes.
        /// </summary>
        public async Task<bool> GetCurrectLocationAsync()
        {
            try
            {
                var locator = CrossGeolocator.Current;

                if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                {
                    return false;
                }

                var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(5));

                if (position == null)
                {
                    return false;
                }

                Helper.currentLat = position.Latitude;
                Helper.currentLon = position.Longitude;
                return true;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return false;
            }
        }
    }
}
