/*
 * Time and pace helpers for race results. ParseTimeString turns "h:mm:ss" or "mm:ss" text into a
 * TimeSpan and returns zero for any input it cannot read. CalculatePace divides total seconds by a
 * fixed course length picked by the junior flag, and FormatPace renders that as m:ss per unit. The
 * shared static UnitsOfMeasure sets both the divisor and the suffix, so it must hold the intended
 * value before either is called. ToTimeAgo turns a past moment into rough relative wording against
 * the local clock.
 */
using System;

namespace Valsano.Common
{
    public static class TimeParser
    {
        /// <summary>
        /// Static and shared by every caller; left unset it reads as Imperial, the enum's zero
        /// value.
        /// </summary>
        public static UnitsOfMeasure UnitsOfMeasure { get; set; }

        public static TimeSpan ParseTimeString(this string time)
        {
            try
            {
                var parts = time.Split(':');

                // Three or more parts are read as hours, minutes and seconds, and any parts past
                // the third are ignored; "1:02:03" gives 1 h 2 m 3 s.
                if (parts.Length > 2)
                {
                    var hoursPart = TimeSpan.FromHours(int.Parse(parts[0]));
                    var minutesPart = TimeSpan.FromMinutes(int.Parse(parts[1]));
                    var secondsPartParsed = int.Parse(parts[2]);

                    // Seconds above 59 reject the whole time; minutes are not range-checked, so
                    // "75:30" in the two-part branch gives 1 h 15 m 30 s.
                    if (secondsPartParsed > 59)
                    {
                        return TimeSpan.Zero;
                    }

                    var secondsPart = TimeSpan.FromSeconds(secondsPartParsed);
                    return hoursPart.Add(minutesPart).Add(secondsPart);
                }
                else
                {
                    // A single part such as "45" fails at parts[1], and the catch returns zero.
                    var minutesPart = TimeSpan.FromMinutes(int.Parse(parts[0]));
                    var secondsPartParsed = int.Parse(parts[1]);

                    if (secondsPartParsed > 59)
                    {
                        return TimeSpan.Zero;
                    }

                    var secondsPart = TimeSpan.FromSeconds(secondsPartParsed);
                    return minutesPart.Add(secondsPart);
                }
            }
            catch
            {
                // Catches null input, non-numeric parts and missing parts alike.
                return TimeSpan.Zero;
            }
        }

        public static string CalculateAndFormatPace(TimeSpan time, bool junior = false)
        {
            return FormatPace(CalculatePace(time, junior));
        }

        public static int CalculatePace(TimeSpan time, bool junior)
        {
            // The cast truncates fractional seconds.
            var secondsTaken = (int)time.TotalSeconds;

            if (UnitsOfMeasure == UnitsOfMeasure.Imperial)
            {
                // Imperial divides by course length in miles: 3.10686 for the 5 km course, 1.24274
                // for the 2 km junior course. A 25:00 adult time (1500 s) gives 482 s per mile.
                return (int)(secondsTaken / (junior ? 1.24274 : 3.10686));
            }
            else
            {
                // Metric uses integer division by kilometres, so 1500 s over 5 km gives 300 s,
                // shown as "5:00 /km".
                return secondsTaken / (junior ? 2 : 5);
            }
        }

        public static string FormatPace(int seconds)
        {
            if (UnitsOfMeasure == UnitsOfMeasure.Imperial)
            {
                // The m:ss format shows only minutes within the hour and seconds, so a pace of
                // 3700 s shows as "1:40".
                return $"{TimeSpan.FromSeconds(seconds):m\\:ss} /mi";
            }

            return $"{TimeSpan.FromSeconds(seconds):m\\:ss} /km";
        }

        public static string FormatTime(TimeSpan timeSpan)
        {
            // Uses total minutes, so hours fold in: 1 h 5 m 7 s gives "65m 07s".
            return $"{(int)timeSpan.TotalMinutes}m {timeSpan.Seconds:D2}s";
        }

        public static string ToTimeAgo(DateTime dateTime)
        {
            // Compared against DateTime.Now, local time; a future dateTime gives a negative
            // difference, which lands in the first branch.
            var timeDifference = DateTime.Now.Subtract(dateTime);

            if (timeDifference <= TimeSpan.FromSeconds(60))
                return $"{timeDifference.Seconds} seconds ago";

            if (timeDifference <= TimeSpan.FromMinutes(60))
                return timeDifference.Minutes <= 1 ? $"about a minute ago" : $"about {timeDifference.Minutes} minutes ago";

            if (timeDifference <= TimeSpan.FromHours(24))
                return timeDifference.Hours <= 1 ? $"about an hour ago" : $"about {timeDifference.Hours} hours ago";

            // From just over 24 hours the Days component is at least 1, so one day shows
            // "yesterday" and 3 days shows "about 3 days ago".
            if (timeDifference <= TimeSpan.FromDays(30))
                return timeDifference.Days <= 1 ? $"yesterday" : $"about {timeDifference.Days} days ago";

            // Months are Days / 30 with integer division, so 95 days gives "about 3 months ago".
            if (timeDifference <= TimeSpan.FromDays(365))
                return timeDifference.Days <= 30 ? $"about a month ago" : $"about {timeDifference.Days / 30} months ago";

            // Years are Days / 365, so 800 days gives "about 2 years ago".
            return timeDifference.Days <= 365 ? $"about a year ago" : $"about {timeDifference.Days / 365} years ago";
        }
    }
}
