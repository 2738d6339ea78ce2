using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Parses the future roster page: the event's contact address, and a table whose header
	/// names the dates and whose rows hold a role and the volunteer for each date.
	/// </summary>
	public class ValsanoVolunteerPositionsParser : IValsanoParser<ValsanoVolunteering>
	{
		public ValsanoVolunteering Parse(string data)
		{
			var volunteering = new ValsanoVolunteering
			{
				EmailAddress = Regex.Match(data, "href=\"mailto:(.*?)\"").Groups[1].Value
			};

			var rows = Regex.Matches(data, "<tr(?:.*?)>(.*?)</tr>", RegexOptions.Singleline);
			if (rows.Count == 0)
				return volunteering;

			// The first header cell names the role column; the others are the dates.
			var rosters = Regex.Matches(rows[0].Groups[1].Value, "<th>(.*?)</th>", RegexOptions.Singleline)
				.Cast<Match>()
				.Skip(1)
				.Select(x => new { Date = x.Groups[1].Value.ParseDateString("dd/MM/yyyy"), Positions = new List<ValsanoVolunteerPosition>() })
				.ToList();

			foreach (Match row in rows.Cast<Match>().Skip(1))
			{
				var cells = Regex.Matches(row.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline);
				// A row with a cell for each date is read; any other shape is skipped.
				if (cells.Count != rosters.Count + 1)
					continue;

				for (var i = 0; i < rosters.Count; i++)
				{
					rosters[i].Positions.Add(new ValsanoVolunteerPosition
					{
						PositionName = WebUtility.HtmlDecode(cells[0].Groups[1].Value.Trim()),
						VolunteerName = WebUtility.HtmlDecode(cells[i + 1].Groups[1].Value.Trim())
					});
				}
			}

			volunteering.Rosters = rosters.Select(x => new ValsanoVolunteerRoster { Date = x.Date, Positions = x.Positions }).ToList();

			return volunteering;
		}
	}
}
