using System;
using System.Globalization;

namespace Mosframe
{
    /// <summary>
    /// Time helpers. Seconds and milliseconds count from the Unix epoch (UTC); DateTime values of
    /// unspecified kind are taken as local time. Text form: "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public static class xTime
    {
        public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        public const string TimeFormatM = "yyyy-MM-dd HH:mm:ss.fff";
        public const string DateFormat = "yyyy-MM-dd";

        /// <summary> Current time in seconds (with fractions) since the epoch. </summary>
        public static double Now() { return DateTimeToTimeSpan(DateTime.Now).TotalSeconds; }

        public static TimeSpan DateTimeToTimeSpan(DateTime time)
        {
            if (time == DateTime.MinValue) return TimeSpan.Zero;
            return time.ToUniversalTime() - Epoch;
        }

        public static long DateTimeToSeconds(DateTime time) { return (long)DateTimeToTimeSpan(time).TotalSeconds; }
        public static long DateTimeToMSeconds(DateTime time) { return (long)DateTimeToTimeSpan(time).TotalMilliseconds; }

        /// <summary> A UTC DateTime; callers turn it to local time. </summary>
        public static DateTime SecondsToDateTime(long seconds) { return Epoch.AddSeconds(seconds); }
        public static DateTime MSecondsToDateTime(long mseconds) { return Epoch.AddMilliseconds(mseconds); }

        public static TimeSpan SecondsToTimeSpan(long seconds) { return TimeSpan.FromSeconds(seconds); }

        public static string TimeToString(DateTime time) { return time.ToString(TimeFormat, CultureInfo.InvariantCulture); }
        public static string TimeToStringM(DateTime time) { return time.ToString(TimeFormatM, CultureInfo.InvariantCulture); }
        public static string DateToString(DateTime time) { return time.ToString(DateFormat, CultureInfo.InvariantCulture); }

        /// <summary>
        /// A span as text, e.g. (1d 2h 3m 4s, ":", "Days", "h", "m", "s") gives "1Days:02h:03m:04s";
        /// the day part is left out when it is 0.
        /// </summary>
        public static string TimeToString(TimeSpan span, string separator, string days, string hours, string minutes, string seconds)
        {
            string text = string.Empty;
            if (span.Days > 0) text = span.Days + days + separator;
            return text + span.Hours.ToString("00") + hours + separator + span.Minutes.ToString("00") + minutes + separator + span.Seconds.ToString("00") + seconds;
        }

        /// <summary>
        /// Reads a time from text ("yyyy-MM-dd HH:mm:ss[.fff]" or any ISO 8601 form) or from a
        /// number of milliseconds since the epoch (returned as local time).
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            if (value == null) return DateTime.MinValue;
            if (value is DateTime) return (DateTime)value;
            if (value is long || value is int || value is double)
                return MSecondsToDateTime(xConvert.ToInt64(value)).ToLocalTime();
            var s = value.ToString().Trim();
            if (s.Length == 0) return DateTime.MinValue;
            DateTime t;
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out t))
            {
                if (t.Kind == DateTimeKind.Utc) t = t.ToLocalTime();
                return t;
            }
            long ms;
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out ms))
                return MSecondsToDateTime(ms).ToLocalTime();
            return DateTime.MinValue;
        }
    }
}
