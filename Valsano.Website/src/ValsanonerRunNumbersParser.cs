/*
 * Parses an HTML page into a list of recent summaries. It takes the body of the third table,
 * splits it into rows and reads the first three cells of each row as event name, date and run
 * number. Cell text comes from ExtractTextField, which treats link cells differently from plain
 * ones. A row whose parsing throws is skipped.
 */
using Valsano.Common;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Valsano.Website
{
    public class ValsanonerRunNumbersParser : IValsanoParser<List<ValsanonerRecentSummary>>
    {
        public List<ValsanonerRecentSummary> Parse(string data)
        {
            var teamTableResults = new List<ValsanonerRecentSummary>();

            var tablesReg = Regex.Matches(data, @"<table(?:.*?)>(.*?)</table>", RegexOptions.Singleline);

            // With fewer than three tables the target table is absent, so an empty list is
            // returned.
            if (tablesReg.Count < 3)
                return teamTableResults;

            // If there is no tbody, the captured group is empty and no rows are added.
            var tbReg = Regex.Match(tablesReg[2].Groups[1].Value, @"<tbody>(.*?)</tbody>", RegexOptions.Singleline);

            var row = tbReg.Groups[1].Value;

            foreach (Match match in Regex.Matches(row, @"<tr(?:.*?)>(.*?)</tr>", RegexOptions.Singleline))
            {
                try
                {
                    // Only bare td tags without attributes match; a row with fewer than three
                    // cells throws on indexing and is dropped by the catch.
                    var fields = Regex.Matches(match.Groups[1].Value, @"<td>(.*?)</td>", RegexOptions.Singleline);

                    teamTableResults.Add(new ValsanonerRecentSummary
                    {
                        Name = ParseEventName(fields[0].Groups[1].Value),
                        Date = DateParser.ParseDateString(ExtractTextField(fields[1].Groups[1].Value), "dd/MM/yyyy"),
                        RunNumber = ExtractNumericField(fields[2].Groups[1].Value)
                    });
                }
                catch { }
            }

            return teamTableResults;
        }

        private string ParseEventName(string data)
        {
            try
            {
                // Captures the path segment between the host and "/results/"; with no match the
                // group value is empty.
                return Regex.Match(data, @"https?://.+?/(.+?)/results/").Groups[1].Value;
            }
            catch { }

            return string.Empty;
        }

        private int ExtractNumericField(string field)
        {
            try
            {
                // Empty or non-numeric text makes int.Parse throw, which yields 0.
                return int.Parse(ExtractTextField(field));
            }
            catch { return 0; }
        }

        private string ExtractTextField(string field)
        {
            try
            {
                if (field.Contains("href"))
                {
                    var groups = Regex.Matches(field, @">(.*?)<", RegexOptions.Singleline);

                    // For a cell like `<a href='x'>12</a>` there is one match, so "12" is
                    // returned; exactly two matches gives an empty string.
                    if (groups.Count > 2)
                    {
                        return groups[1].Groups[1].Value.Trim();
                    }
                    else if (groups.Count == 1)
                    {
                        return groups[0].Groups[1].Value.Trim();
                    }

                    return string.Empty;
                }

                return GetNestedValue(field).Trim();

            }
            catch { return string.Empty; }
        }

        private string GetNestedValue(string value)
        {
            // Strips every tag, leaving only the text between them.
            return Regex.Replace(value, @"<.*?>", string.Empty);
        }
    }
}
