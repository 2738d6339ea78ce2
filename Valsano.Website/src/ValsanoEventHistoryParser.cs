/*
 * Reads each results-table row's data- attributes into a run summary and returns them sorted by
 * run number, highest first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Parses an event's history page into one summary a run, newest first.
	/// </summary>
	public class ValsanoEventHistoryParser : IValsanoParser<ValsanoEventHistory>
	{
		public ValsanoEventHistory Parse(string data)
		{
			var summaries = new List<ValsanoEventHistorySummary>();

			// Only each row's opening tag is matched, since every field is read from its
			// attributes.
			foreach (Match row in Regex.Matches(data, "<tr class=\"Results-table-row\"(.*?)>", RegexOptions.Singleline))
			{
				var attributes = row.Groups[1].Value;
				// A missing or unreadable number, finisher or volunteer count becomes 0, so a row
				// with no run number sorts last.
				int.TryParse(Attribute(attributes, "number"), out var runNumber);
				int.TryParse(Attribute(attributes, "finishers"), out var runners);
				int.TryParse(Attribute(attributes, "volunteers"), out var volunteers);

				summaries.Add(new ValsanoEventHistorySummary
				{
					RunNumber = runNumber,
					Date = Attribute(attributes, "date").ParseDateString("yyyy-MM-dd"),
					Runners = runners,
					Volunteers = volunteers
				});
			}

			return new ValsanoEventHistory
			{
				ResultHistorySummaries = summaries.OrderByDescending(x => x.RunNumber).ToList()
			};
		}

		private string Attribute(string attributes, string key)
		{
			return Regex.Match(attributes, $"data-{key}=\"(.*?)\"").Groups[1].Value;
		}
	}
}
