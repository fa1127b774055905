// Stands in for Java.Util.Calendar and TimeZone (Mono.Android): a date and time in a time zone, as a
// lenient Gregorian calendar (months count from 0, and out-of-range fields roll over).
using System;

namespace Java.Util
{
    /// <summary>
    /// A time zone.
    /// </summary>
    public class TimeZone : Java.Lang.Object
    {
        TimeZone(TimeZoneInfo zone)
        {
            Zone = zone;
        }

        internal TimeZoneInfo Zone { get; }

        /// <summary>
        /// The device's time zone.
        /// </summary>
        public static TimeZone Default => new TimeZone(TimeZoneInfo.Local);
    }

    /// <summary>
    /// A point in time seen as calendar fields of a time zone.
    /// </summary>
    public class Calendar : Java.Lang.Object
    {
        readonly TimeZoneInfo _zone;
        DateTime _local;

        Calendar(TimeZoneInfo zone)
        {
            _zone = zone;
            _local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone);
        }

        /// <summary>
        /// A calendar set to now in the time zone.
        /// </summary>
        public static Calendar GetInstance(TimeZone zone)
        {
            return new Calendar(zone.Zone);
        }

        /// <summary>
        /// Sets year, month (0 = January) and day of month, keeping the time of day; a month or day out of
        /// range rolls over into the next or previous ones, as Java's lenient calendar does.
        /// </summary>
        public void Set(int year, int month, int date)
        {
            _local = new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Unspecified).AddMonths(month).AddDays(date - 1) + _local.TimeOfDay;
        }

        /// <summary>
        /// The time in milliseconds since 1970-01-01 UTC.
        /// </summary>
        public long TimeInMillis => new DateTimeOffset(TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(_local, DateTimeKind.Unspecified), _zone)).ToUnixTimeMilliseconds();
    }
}
