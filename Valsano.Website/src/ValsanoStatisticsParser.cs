using System.Collections.Generic;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Parses the weekly attendance table, one row a week with its date, events, athletes and
	/// volunteers, in page order.
	/// </summary>
	public class ValsanoStatisticsParser : IValsanoParser<ValsanoStatistics>
	{
		public ValsanoStatistics Parse(string data)
		{
			var statistics = new ValsanoStatistics();

			foreach (Match row in Regex.Matches(data, "<tr(?:.*?)>(.*?)</tr>", RegexOptions.Singleline))
			{
				var cells = Regex.Matches(row.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline);
				// Header rows use th cells, so they have no four td cells and are skipped.
				if (cells.Count < 4)
					continue;

				statistics.WeeklyAttendance.Add(new ValsanoWeeklyAttendance
				{
					Date = cells[0].Groups[1].Value.Trim().ParseDateString("dd/MM/yyyy"),
					Events = CastToInt(cells[1].Groups[1].Value),
					Athletes = CastToInt(cells[2].Groups[1].Value),
					Volunteers = CastToInt(cells[3].Groups[1].Value)
				});
			}

			return statistics;
		}

		private int CastToInt(string field)
		{
			// Thousands separators are dropped, so "1,234" reads as 1234.
			int.TryParse(field.Replace(",", string.Empty).Trim(), out var number);
			return number;
		}
	}
}
