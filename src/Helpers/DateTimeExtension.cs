/*
 * Converts between DateTime and a whole number of milliseconds counted from a fixed local-kind
 * base date.
 */
using System;

namespace DalnoRen.An.Client.WinApp.Helpers
{
    public static class DateTimeExtension
    {
        static readonly DateTime _tranceformBaseDate = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Local);

        /// <summary>
        /// 1970-1-1 00:00:00 からの経過ミリ秒値をDateTimeに変換
        /// </summary>
        public static DateTime Long2DateTime(this long value)
        {
            DateTime baseDate = _tranceformBaseDate;
            baseDate = baseDate.AddMilliseconds(value);
            return baseDate.ToLocalTime();
        }

        /// <summary>
        /// DateTime を 1970-1-1 00:00:00 からの経過ミリ秒値に変換
        /// </summary>
        public static long DateTime2Long(this DateTime value)
        {
            // Fractions are floored: 1500.7 ms after the base gives 1500, and a time 0.5 ms before
            // it gives -1.
            return (long)Math.Floor((value - _tranceformBaseDate).TotalMilliseconds);
        }
    }
}
