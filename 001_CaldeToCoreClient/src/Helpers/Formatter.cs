using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaldeTo.Core.Client.Helpers
{
    /// <summary>
    /// Display formatting for phone numbers, elapsed times and zip codes.
    /// </summary>
    public static class Formatter
    {
        /// <summary>
        /// Ten digits read as "(787) 555-1234"; anything else is returned as it is.
        /// </summary>
        public static string GetFormattedPhoneNumber(string phone)
        {
            if (string.IsNullOrEmpty(phone))
                return phone;
            var digits = new string(phone.Where(char.IsDigit).ToArray());
            if (digits.Length == 11 && digits[0] == '1')
                digits = digits.Substring(1);
            return digits.Length == 10 ? $"({digits.Substring(0, 3)}) {digits.Substring(3, 3)}-{digits.Substring(6)}" : phone;
        }

        /// <summary>
        /// How long ago the given UTC time was, e.g. "5 min", "3 h", "2 d".
        /// </summary>
        public static string GetDateDiff(DateTime when)
        {
            return GetDeliveryTimeDiff(when, DateTime.UtcNow);
        }

        /// <summary>
        /// The time between two moments, e.g. "45 min", "1 h 20 min", "2 d".
        /// </summary>
        public static string GetDeliveryTimeDiff(DateTime from, DateTime to)
        {
            var span = (to - from).Duration();
            if (span.TotalDays >= 1)
                return $"{(int)span.TotalDays} d";
            if (span.TotalHours >= 1)
                return span.Minutes > 0 ? $"{(int)span.TotalHours} h {span.Minutes} min" : $"{(int)span.TotalHours} h";
            return $"{(int)span.TotalMinutes} min";
        }

        /// <summary>
        /// Five digits, or ZIP+4 (12345-6789).
        /// </summary>
        public static bool IsValidZipCode(string zip)
        {
            return !string.IsNullOrEmpty(zip) && Regex.IsMatch(zip.Trim(), @"^\d{5}(-\d{4})?$");
        }
    }

    public static class TimeRangeExtensions
    {
        /// <summary>
        /// Whether the time of day falls in [open, close); a close earlier than open runs past
        /// midnight.
        /// </summary>
        public static bool IsBetween(this DateTime now, TimeSpan open, TimeSpan close)
        {
            var time = now.TimeOfDay;
            return open <= close ? time >= open && time < close : time >= open || time < close;
        }
    }

    /// <summary>
    /// A position.
    /// </summary>
    public class LatLon
    {
        public double Lat { get; set; }
        public double Lon { get; set; }
    }
}
