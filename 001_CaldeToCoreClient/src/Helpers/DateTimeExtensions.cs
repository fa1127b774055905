using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CaldeTo.Core.Helpers
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Converts a UTC time to Atlantic Standard Time (UTC-4, no daylight saving).
        /// </summary>
        public static DateTime ToAstTime(this DateTime utc)
        {
            return utc == DateTime.MinValue ? utc : DateTime.SpecifyKind(utc, DateTimeKind.Unspecified).AddHours(-4);
        }
    }

    public static class StringExtensions
    {
        /// <summary>
        /// Drops accents and tildes (á to a, ñ to n, ü to u) so searches match either spelling.
        /// </summary>
        public static string RemoveSpanishChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var chars = text.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(chars.ToArray()).Normalize(NormalizationForm.FormC);
        }
    }
}
