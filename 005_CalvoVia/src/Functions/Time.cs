/*
 * Measures elapsed time against the local clock: both start functions return DateTime.Now, and
 * Duration and TimeSpan subtract a start time from the current time.
 */
using System;

namespace CalvoVia.Functions
{
    public sealed class Time
    {
        // Return start time  
        public static DateTime StartTime()
        {
            return DateTime.Now;
        }
        public static DateTime StartTimeLongTime()
        {
            return DateTime.Now;
        }
        public static int Duration(DateTime starttime)
        {
            // Convert.ToInt32 rounds to the nearest millisecond with ties to even, so 2.5 ms gives
            // 2.
            return Convert.ToInt32((DateTime.Now - starttime).TotalMilliseconds);
        }
        public static int MilliSecs(TimeSpan timex)
        {
            return Convert.ToInt32(timex.TotalMilliseconds);
        }

        public static TimeSpan TimeSpan(DateTime starttime)
        {
            return DateTime.Now - starttime;
        }  
    }
}
