// Stands in for Android.Widget.DatePicker (Mono.Android): a date chooser; the host types a date into it.
using System;
using Android.Content;

namespace Android.Widget
{
    /// <summary>
    /// Picks a date, kept no earlier than MinDate.
    /// </summary>
    public class DatePicker : FrameLayout
    {
        DateTime _date = DateTime.Today;

        public DatePicker(Context context) : base(context)
        {
        }

        public DateTime DateTime
        {
            get => _date;
            set => _date = value.Date < MinDateValue ? MinDateValue : value.Date;
        }

        /// <summary>
        /// The earliest date, in milliseconds since 1970 (UTC).
        /// </summary>
        public long MinDate
        {
            get => new DateTimeOffset(MinDateValue, TimeSpan.Zero).ToUnixTimeMilliseconds();
            set
            {
                MinDateValue = DateTimeOffset.FromUnixTimeMilliseconds(value).UtcDateTime.Date;
                DateTime = _date;
            }
        }

        DateTime MinDateValue { get; set; } = new DateTime(1900, 1, 1);
    }
}
