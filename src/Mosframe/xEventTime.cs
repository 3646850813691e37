using System;

namespace Mosframe
{
    /// <summary>
    /// Repeating event windows. Start and end are milliseconds since the epoch; the window repeats
    /// every day, week, month or year from its first start.
    /// </summary>
    public static class xEventTime
    {
        public enum REPEAT_TYPE
        {
            ONCE  = 0,
            DAY   = 1,
            WEEK  = 2,
            MONTH = 3,
            YEAR  = 4,
        }

        static DateTime Step(DateTime time, REPEAT_TYPE type, int count)
        {
            switch (type)
            {
                case REPEAT_TYPE.DAY:   return time.AddDays(count);
                case REPEAT_TYPE.WEEK:  return time.AddDays(7 * count);
                case REPEAT_TYPE.MONTH: return time.AddMonths(count);
                case REPEAT_TYPE.YEAR:  return time.AddYears(count);
            }
            return time;
        }

        /// <summary>
        /// The occurrence that is running at Now, or else the next one to come (or, for a
        /// window that does not repeat, the window itself).
        /// </summary>
        public static void GetRecentEventTime(DateTime Now, REPEAT_TYPE RepeatType, long Start, long End, out DateTime StartTime, out DateTime EndTime)
        {
            StartTime = xTime.MSecondsToDateTime(Start).ToLocalTime();
            EndTime = xTime.MSecondsToDateTime(End).ToLocalTime();
            if (RepeatType == REPEAT_TYPE.ONCE || End <= Start) return;

            var length = EndTime - StartTime;
            var first = StartTime;
            int n = 0;
            // Advance whole periods until the occurrence ends after Now.
            while (Step(first, RepeatType, n) + length <= Now && n < 100000) n++;
            StartTime = Step(first, RepeatType, n);
            EndTime = StartTime + length;
        }
    }
}
