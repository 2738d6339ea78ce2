/*
 * Checks the time and date parsing and formatting helpers, including bad input that falls back to
 * TimeSpan.Zero, DateTime.MinValue or Unknown.
 */
using Valsano.Common;

namespace Valsano.Tests.Common;

public class DateAndTimeParserTests
{
    [Fact]
    public void TimeStringsReadMinutesOrHoursAndRejectBadSeconds()
    {
        Assert.Equal(new TimeSpan(0, 25, 3), "25:03".ParseTimeString());
        Assert.Equal(new TimeSpan(1, 2, 5), "1:02:05".ParseTimeString());
        // Sixty seconds is out of range, so the whole string parses as zero.
        Assert.Equal(TimeSpan.Zero, "25:60".ParseTimeString());
        Assert.Equal(TimeSpan.Zero, "abc".ParseTimeString());
    }

    [Fact]
    public void TimesShowTotalMinutesAndMetricPaceIsPerKilometre()
    {
        // UnitsOfMeasure is static, so this setting stays in place for any later test that reads
        // it.
        TimeParser.UnitsOfMeasure = UnitsOfMeasure.Metric;

        Assert.Equal("65m 09s", TimeParser.FormatTime(new TimeSpan(1, 5, 9)));
        // 25 minutes at 5:00 /km works out to 5 km, and 12 minutes at 6:00 /km with true works out
        // to 2 km.
        Assert.Equal("5:00 /km", TimeParser.CalculateAndFormatPace(TimeSpan.FromMinutes(25)));
        Assert.Equal("6:00 /km", TimeParser.CalculateAndFormatPace(TimeSpan.FromMinutes(12), true));
    }

    [Fact]
    public void DatesParseExactlyOrGiveMinValue()
    {
        Assert.Equal(new DateTime(2024, 5, 4), "04/05/2024".ParseDateString("dd/MM/yyyy"));
        Assert.Equal(DateTime.MinValue, "2024-05-04".ParseDateString("dd/MM/yyyy"));
        // mai parses as May, a month name from outside the given format's default culture.
        Assert.Equal(new DateTime(2024, 5, 4), DateParser.ParseDateStringAllCultures("04 mai 2024", "dd MMMM yyyy"));
    }

    [Fact]
    public void RelativeDatesNameTodayYesterdayAndUnknown()
    {
        Assert.Equal("Today", DateTime.Now.ToDateAgo());
        Assert.Equal("Yesterday", DateTime.Now.AddDays(-1).ToDateAgo());
        Assert.Equal("Unknown", DateTime.MinValue.ToDateAgo());
        Assert.Equal("04/05/2020", new DateTime(2020, 5, 4).ToDateAgo("dd/MM/yyyy"));
    }

    [Fact]
    public void WeekdayArithmeticCountsEventDays()
    {
        var wednesday = new DateTime(2024, 5, 1);

        Assert.Equal(new DateTime(2024, 5, 4), DateParser.NextDayOfWeek(wednesday, DayOfWeek.Saturday));
        Assert.Equal(wednesday, DateParser.NextDayOfWeek(wednesday, DayOfWeek.Wednesday));
        // Saturdays 4, 11 and 18 May fall between 1 and 20 May.
        Assert.Equal(3, DateParser.DaysBetween(DayOfWeek.Saturday, wednesday, new DateTime(2024, 5, 20)));
        // A date in the future and MinValue both count as zero weeks past.
        Assert.Equal(0, DateParser.WeeksPastDate(DateTime.Now.AddDays(1), DayOfWeek.Saturday));
        Assert.Equal(0, DateParser.WeeksPastDate(DateTime.MinValue, DayOfWeek.Saturday));
    }
}
