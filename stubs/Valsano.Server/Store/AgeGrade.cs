// The servers' stand-in: a plain age-grading formula. A result's age grade is the standard time
// for the runner's age and gender over the distance, divided by the time taken: the open
// standards are close to the world's best, slowed for the young and for those over thirty.

using System.Text.RegularExpressions;

namespace Valsano.Server.Store;

public static class AgeGrade
{
    private static readonly Dictionary<(bool Junior, bool Female), double> OpenStandardSeconds = new()
    {
        { (false, false), 769 },   // 5k, men: 12:49
        { (false, true), 851 },    // 5k, women: 14:11
        { (true, false), 290 },    // 2k, boys: 4:50
        { (true, true), 320 }      // 2k, girls: 5:20
    };

    public static float Of(TimeSpan time, string gender, string ageCategory, bool juniorEvent)
    {
        if (time <= TimeSpan.Zero)
        {
            return 0;
        }

        var standard = OpenStandardSeconds[(juniorEvent, gender == "Female")] / AgeFactor(AgeOf(ageCategory));
        return (float)Math.Round(standard / time.TotalSeconds * 100, 2);
    }

    /// <summary>The middle of a category's ages: VW40-44 gives 42, JW10 gives 10.</summary>
    public static double AgeOf(string ageCategory)
    {
        var numbers = Regex.Matches(ageCategory ?? string.Empty, "[0-9]+").Select(x => double.Parse(x.Value)).ToList();
        return numbers.Count switch
        {
            0 => 30,
            1 => numbers[0],
            _ => (numbers[0] + numbers[1]) / 2
        };
    }

    private static double AgeFactor(double age)
    {
        if (age < 20)
        {
            return 1 - 0.02 * (20 - age);
        }

        return age > 30 ? 1 - 0.0085 * (age - 30) : 1;
    }
}
