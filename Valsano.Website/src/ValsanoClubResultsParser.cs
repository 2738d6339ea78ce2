/*
 * Reads a club's weekly results page with regular expressions into a ValsanoClubEvent for each
 * club-event div. Event details come from the div's data- attributes through Attribute, and
 * results come from table rows; each result points back to its event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Parses a club's weekly results page: a section for each event, with the club members'
	/// results at it.
	/// </summary>
	public class ValsanoClubResultsParser : IValsanoParser<ValsanoClubResults>
	{
		public ValsanoClubResults Parse(string data)
		{
			var events = new List<ValsanoClubEvent>();

			// Each section runs to the first closing div after its opening tag; group 1 holds the
			// tag's attributes and group 2 its body.
			foreach (Match section in Regex.Matches(data, "<div class=\"club-event\"(.*?)>(.*?)</div>", RegexOptions.Singleline))
			{
				var attributes = section.Groups[1].Value;
				// A missing or unreadable athletes attribute leaves TotalAthletes at 0.
				int.TryParse(Attribute(attributes, "athletes"), out var totalAthletes);
				var clubEvent = new ValsanoClubEvent
				{
					EventName = Attribute(attributes, "name"),
					ShortName = WebUtility.HtmlDecode(Attribute(attributes, "shortname")),
					EventNumber = Attribute(attributes, "number"),
					TotalAthletes = totalAthletes
				};

				var results = new List<ValsanoClubMemberResult>();
				foreach (Match row in Regex.Matches(section.Groups[2].Value, "<tr(?:.*?)>(.*?)</tr>", RegexOptions.Singleline))
				{
					var cells = Regex.Matches(row.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline);
					// Rows with fewer than four td cells, such as header rows, are skipped.
					if (cells.Count < 4)
						continue;

					// Unreadable positions become 0.
					int.TryParse(cells[1].Groups[1].Value, out var position);
					int.TryParse(cells[2].Groups[1].Value, out var genderPosition);
					var time = cells[3].Groups[1].Value.Trim();
					results.Add(new ValsanoClubMemberResult
					{
						Name = WebUtility.HtmlDecode(Regex.Replace(cells[0].Groups[1].Value, "<.*?>", string.Empty).Trim()),
						Barcode = Regex.Match(cells[0].Groups[1].Value, @"\?athleteNumber=([0-9]+)").Groups[1].Value,
						Position = position,
						GenderPosition = genderPosition,
						// No time is kept as MaxValue, which shows as an empty string.
						Time = string.IsNullOrEmpty(time) ? TimeSpan.MaxValue : time.ParseTimeString(),
						ValsanoClubEvent = clubEvent
					});
				}

				clubEvent.Results = results;
				events.Add(clubEvent);
			}

			return new ValsanoClubResults
			{
				Events = events
			};
		}

		/// <summary>
		/// Returns the value of data-key, or an empty string when it is absent; for example, key
		/// athletes on data-athletes="12" gives "12".
		/// </summary>
		private string Attribute(string attributes, string key)
		{
			return Regex.Match(attributes, $"data-{key}=\"(.*?)\"").Groups[1].Value;
		}
	}
}
