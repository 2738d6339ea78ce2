/*
 * Holds a course record's holder, date and time. The date displays as Today, Yesterday or a long
 * day-month-year form.
 */
namespace Valsano.Common
{
    public class CourseRecord
    {
        public string AthleteName { get; set; }
        public string AthleteId { get; set; }

        public DateTime Date { get; set; }

        public TimeSpan Time { get; set; }

        public string FormattedDate =>
            DateParser.ToDateAgo(Date, "dd MMMM yyyy");

        public string FormattedTime =>
            TimeParser.FormatTime(Time);
    }
}
