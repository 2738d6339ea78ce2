/*
 * Parses date strings and turns dates into relative or weekday-based display text, and does the
 * week arithmetic used when counting events. The parse methods return DateTime.MinValue on
 * failure, and the display methods turn DateTime.MinValue into "Unknown", so a failed parse reads
 * Unknown. Every relative result is measured against DateTime.Now, so it depends on the local
 * clock. ToDateRelativeToWeekend falls back to ToDateAgo, and WeeksPastDate builds on
 * NextDayOfWeek.
 */
using System.Globalization;

namespace Valsano.Common
{
    public static class DateParser
    {
        /// <summary>
        /// ParseDateStringAllCultures tries these in list order, so the invariant culture wins
        /// whenever it can parse the text. Month names in other languages fall through to the later
        /// cultures.
        /// </summary>
        private static readonly IList<CultureInfo> _cultures = new List<CultureInfo>
            {
                CultureInfo.InvariantCulture,
                new CultureInfo("fr-FR"),
                new CultureInfo("de-DE"),
                new CultureInfo("it-IT"),
                new CultureInfo("fi-FI"),
                new CultureInfo("pl-PL"),
                new CultureInfo("ja-JP"),
                new CultureInfo("ru-RU"),
                new CultureInfo("da-DK"),
                new CultureInfo("nl-NL"),
                new CultureInfo("nn-NO"),
                new CultureInfo("de-AT"),
                new CultureInfo("sv-SE")
            };

        /// <summary>
        /// Uses the invariant culture only and catches every failure, including a null string,
        /// returning DateTime.MinValue.
        /// </summary>
        public static DateTime ParseDateString(this string date, string format)
        {
            try
            {
                return DateTime.ParseExact(date, format, CultureInfo.InvariantCulture);
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Returns the first culture that parses. If all of them fail, parsedDate is still
        /// DateTime.MinValue and that is returned.
        /// </summary>
        public static DateTime ParseDateStringAllCultures(string date, string format)
        {
            var parsedDate = DateTime.MinValue;

            foreach (var culture in _cultures)
            {
                try
                {
                    return DateTime.ParseExact(date, format, culture);
                }
                catch { }
            }

            return parsedDate;
        }

        /// <summary>
        /// MinValue is checked first so an unset date reads Unknown instead of a formatted year-one
        /// date. Only the date parts are compared, so any time on the current day reads Today.
        /// </summary>
        public static string ToDateAgo(this DateTime date, string format = "dd MMMM yyyy")
        {
            if (date == DateTime.MinValue)
            {
                return "Unknown";
            }

            if (date.Date == DateTime.Now.Date)
            {
                return "Today";
            }

            if (date.Date == DateTime.Now.AddDays(-1).Date)
            {
                return "Yesterday";
            }

            // No format provider is passed, so month names follow the current culture.
            return date.ToString(format);
        }

        /// <summary>
        /// ToLocalTime treats an Unspecified-kind date as UTC before subtracting. Traced
        /// thresholds: 30 seconds gives "Just now"; 90 seconds gives "A minute ago"; 20 minutes
        /// gives "20 minutes ago"; 59.6 minutes rounds to "60 minutes ago"; 5 hours gives "5 hours
        /// ago". From 12 hours on, the Today/Yesterday/format checks apply. A future date gives a
        /// negative span and so reads "Just now".
        /// </summary>
        public static string ToDateAndTimeAgo(DateTime date, string format = "dd MMMM yyyy")
        {
            if (date == DateTime.MinValue)
            {
                return "Unknown";
            }

            var timeSpan = DateTime.Now.Subtract(date.ToLocalTime());

            if (timeSpan.TotalSeconds < 60)
            {
                return "Just now";
            }

            if (timeSpan.TotalMinutes < 2)
            {
                return "A minute ago";
            }

            if (timeSpan.TotalHours < 1)
            {
                return $"{Math.Round(timeSpan.TotalMinutes)} minutes ago";
            }

            if (timeSpan.TotalHours < 2)
            {
                return "An hour ago";
            }

            if (timeSpan.TotalHours < 12)
            {
                return $"{Math.Round(timeSpan.TotalHours)} hours ago";
            }

            if (date.Date == DateTime.Now.Date)
            {
                return "Today";
            }

            if (date.Date == DateTime.Now.AddDays(-1).Date)
            {
                return "Yesterday";
            }

            return date.ToString(format);
        }

        /// <summary>
        /// DateOfNext never returns today, and its AddDays(-7) value keeps the current time of day.
        /// So the second test passes only when the coming day is under seven days away, or at
        /// exactly midnight. On a Saturday, the following Saturday therefore falls through to
        /// ToDateAgo.
        /// </summary>
        public static string ToDateRelativeToWeekend(DateTime date)
        {
            var nextSaturday = DateOfNext(DayOfWeek.Saturday);
            var nextSunday = DateOfNext(DayOfWeek.Sunday);

            if (date.Date == nextSaturday.Date && DateTime.Now.Date >= nextSaturday.AddDays(-7))
            {
                return "Saturday";
            }

            if (date.Date == nextSunday.Date && DateTime.Now.Date >= nextSunday.AddDays(-7))
            {
                return "Sunday";
            }

            return ToDateAgo(date);
        }

        /// <summary>
        /// Steps back one day at a time, at most six steps. Today counts if it already matches, and
        /// the result keeps the current time of day.
        /// </summary>
        public static DateTime LastDayOfWeek(DayOfWeek dayOfWeek)
        {
            var firstDate = DateTime.Now;

            while(firstDate.DayOfWeek != dayOfWeek)
            {
                firstDate = firstDate.AddDays(-1);
            }
            
            return firstDate;
        }

        /// <summary>
        /// Adds 0 to 6 days. For example, Wednesday (3) to Saturday (6) is (6-3+7)%7 = 3. The same
        /// weekday adds 0, giving the date itself with its time dropped.
        /// </summary>
        public static DateTime NextDayOfWeek(DateTime date, DayOfWeek dayOfWeek)
        {
            var daysUntilNextDay = ((int) dayOfWeek - (int) date.DayOfWeek + 7) % 7;
            return date.AddDays(daysUntilNextDay).Date;
        }

        /// <summary>
        /// Returns 0 for today, future and MinValue dates. Example: date is a Saturday and
        /// dayOfWeek is Saturday, so nextEventDate is that Saturday. One day later gives 1; ten
        /// days later, 10/7 floors to 1 and the result is 2. If now equals nextEventDate, the
        /// result is 0.
        /// </summary>
        public static int WeeksPastDate(DateTime date, DayOfWeek dayOfWeek)
        {
            var now = DateTime.Now.Date;
            
            if (date.Date >= now || date.Date == DateTime.MinValue)
            {
                return 0;
            }
            
            var nextEventDate = NextDayOfWeek(date, dayOfWeek);

            if (now > (nextEventDate.Date))
            {
                var daysBetween = (now - nextEventDate.Date).TotalDays;
                var weeksBetween = daysBetween / 7;
                return 1 + ((int)Math.Floor(weeksBetween) > 0 ? (int)Math.Floor(weeksBetween) : 0);    
            }
            
            return 0;
        }

        /// <summary>
        /// Whole weeks each hold one of the weekday; the leftover days hold one more if they reach
        /// back to the last such day before end. Example: start Monday the 1st, end Thursday the
        /// 11th, day Monday. The span is 10, so count is 1 and remainder is 3. sinceLastDay is 4-1
        /// = 3, so 3 &gt;= 3 gives 2, covering the 1st and the 8th.
        /// </summary>
        public static int DaysBetween(DayOfWeek day, DateTime start, DateTime end)
        {
            var span = end - start;
            var count = (int) Math.Floor(span.TotalDays / 7);
            var remainder = (int)(span.TotalDays % 7);

            var sinceLastDay = (int)end.DayOfWeek - (int)day;

            if (sinceLastDay < 0)
            {
                sinceLastDay += 7;
            }
               
            if (remainder >= sinceLastDay)
            {
                count++;
            }
            
            return count;
        }

        /// <summary>
        /// Returns 1 to 7 days ahead, never today, keeping the current time of day. Example: on
        /// Friday (5), asking for Sunday (0) gives 0+7-5 = 2 days.
        /// </summary>
        private static DateTime DateOfNext(DayOfWeek dayOfWeek)
        {
            var dayOfWeekInt = (int)DateTime.Now.DayOfWeek;
            var nextDay = (int)dayOfWeek;

            if (nextDay <= dayOfWeekInt)
            {
                nextDay = nextDay + 7;
            }

            return DateTime.Now.AddDays(nextDay - dayOfWeekInt);
        }
    }
}
