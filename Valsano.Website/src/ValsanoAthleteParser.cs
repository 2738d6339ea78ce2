/*
 * Reads an athlete profile page into one object. The name comes from the first h2 heading, recent
 * runs from the first table and per-event summaries from the second. Volunteer, freedom-run and
 * weekly summaries come from any table whose first body row has a matching cell count. Every table
 * reader walks tbody rows, splits them into cells by regex and drops rows that throw, so one
 * malformed row does not stop the rest. Cell text goes through ExtractTextField, which takes link
 * text or strips tags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	public class ValsanoAthleteParser : IValsanoParser<Valsanoner>
	{
		public Valsanoner Parse(string data)
		{
			var valsanoner = ParseHeader(data);
			// Each match captures one table's inner HTML, including head, body and footer. All
			// readers below index into this same collection.
			var resultTables = Regex.Matches(data, @"<table(?:.*?)>(.*?)</table>", RegexOptions.Singleline);
			valsanoner.RecentValsanos = ParseRecentRuns(resultTables);
			valsanoner.EventSummaries = ParseEventSummaries(resultTables);
			// Runs last and assigns into the object already built. Properties whose table shape
			// never appears keep their constructed values.
			ParseOtherActivities(valsanoner, resultTables);
			return valsanoner;
		}

		private Valsanoner ParseHeader(string athletePage)
		{
			// The name is the raw inner HTML of the first h2, not decoded or trimmed. A page with
			// no h2 gives an empty name.
			return new Valsanoner
			{
				Name = Regex.Match(athletePage, "<h2>(.*?)</h2>", RegexOptions.Singleline).Groups[1].Value
			};
		}

		private IList<ValsanonerRecentSummary> ParseRecentRuns(MatchCollection tables)
		{
			IList<ValsanonerRecentSummary> lastRuns = new List<ValsanonerRecentSummary>();
			// At least two tables are needed, though only the first is read here.
			if (tables.Count < 2)
				return lastRuns;

			var body = GetTableBody(tables[0]);
			var tableRows = GetTableRows(body.Groups[1].Value);
			foreach (Match tableRow in tableRows)
			{
				try
				{
					// Group 1 is empty for a self-closing <td/> cell, which keeps indexes aligned.
					// A row with fewer than six cells throws and is skipped.
					var fields = Regex.Matches(tableRow.Groups[1].Value, "<td>(.*?)</td>|(.*?)<td/>", RegexOptions.Singleline);

					var shortName = ExtractTextField(fields[0].Groups[1].Value) ?? string.Empty;
					var valsanonerRecentSummary = new ValsanonerRecentSummary
					{
						ShortName = shortName,
						Date = ExtractTextField(fields[1].Groups[1].Value).ParseDateString("dd/MM/yyyy"),
						GenderPosition = ExtractNumericField(fields[2].Groups[1].Value),
						OverallPosition = ExtractNumericField(fields[3].Groups[1].Value),
						Time = ExtractTextField(fields[4].Groups[1].Value).ParseTimeString(),
						AgeGrade = ParsePercentage(ExtractTextField(fields[5].Groups[1].Value)),
						EventType = shortName != null && shortName.Contains("junior") ? EventType.JuniorValsano : EventType.Valsano
					};

					// The URL parts and the run number come from the link in the date cell.
					lastRuns.Add(ExtractUrl(valsanonerRecentSummary, fields[1].Groups[1].Value));
				}
				catch
				{
					// ignored
				}
			}


			return lastRuns;
		}

		private IList<ValsanonerEventSummary> ParseEventSummaries(MatchCollection tables)
		{
			IList<ValsanonerEventSummary> eventSummaries = new List<ValsanonerEventSummary>();
			if (tables.Count < 2)
				return eventSummaries;

			var body = GetTableBody(tables[1]);
			var tableRows = GetTableRows(body.Groups[1].Value);
			foreach (Match tableRow in tableRows)
			{
				try
				{
					// Only plain <td> cells count here, and five are needed per row.
					var fields = Regex.Matches(tableRow.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline);
					var shortName = ExtractTextField(fields[0].Groups[1].Value) ?? string.Empty;
					// Name is the first path segment of the event cell's link, while ShortName is
					// its visible text. The best time goes through RemoveHoursFromTime, so a value
					// over an hour still parses as minutes and seconds.
					eventSummaries.Add(new ValsanonerEventSummary
					{
						ShortName = shortName,
						Runs = ExtractNumericField(fields[1].Groups[1].Value),
						BestGenderPosition = ExtractNumericField(fields[2].Groups[1].Value),
						BestOverallPosition = ExtractNumericField(fields[3].Groups[1].Value),
						Time = RemoveHoursFromTime(ExtractTextField(fields[4].Groups[1].Value)).ParseTimeString(),
						Name = ExtractEventName(fields[0].Groups[1].Value),
						EventType = shortName != null && shortName.Contains("junior") ? EventType.JuniorValsano : EventType.Valsano
					});
				}
				catch
				{
					// ignored
				}
			}

			return eventSummaries;
		}

		private void ParseOtherActivities(Valsanoner valsanoner, MatchCollection tables)
		{
			// Every table is checked, including the first two. A later table of the same shape
			// overwrites the property set by an earlier one.
			for (var index = 0; index < tables.Count; index++)
			{
				var body = GetTableBody(tables[index]);
				var tableRows = GetTableRows(body.Groups[1].Value);
				// A table with no body rows has no shape to read, so it is skipped.
				if (tableRows.Count == 0)
					continue;
				var firstTableRow = Regex.Matches(tableRows[0].Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline);
				// The shape is the number of plain <td> cells in the first body row: 2 means
				// volunteer roles, 3 means freedom runs and 5 means weekly summaries. Any other
				// count is ignored.
				switch (firstTableRow.Count)
				{
					case 2:
						valsanoner.VolunteerSummaries = ParseVolunteerSummary(tableRows);
						// Credits are read from the table footer, so the table's full inner HTML
						// is passed rather than the body rows.
						valsanoner.VolunteerCredits = ParseVolunteerCredits(tables[index].Groups[1].Value);
						break;
					case 3:
						valsanoner.FreedomRunSummaries = ParseFreedomSummary(tableRows);
						break;
					case 5:
						valsanoner.NotValsanoSummaries = ParseNotValsanoSummary(tableRows);
						break;
				}
			}
		}

		private IList<NotValsanoSummary> ParseNotValsanoSummary(MatchCollection tableRows)
		{
			IList<NotValsanoSummary> summaries = new List<NotValsanoSummary>();

			foreach (Match tableRow in tableRows)
			{
				try
				{
					// The cells are week, start date, end date, run count and best time, with
					// dates in day/month/year order.
					var fields = Regex.Matches(tableRow.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline);
					summaries.Add(new NotValsanoSummary
					{
						Week = ExtractNumericField(fields[0].Groups[1].Value),
						StartDate = ExtractTextField(fields[1].Groups[1].Value).ParseDateString("dd/MM/yyyy"),
						EndDate = ExtractTextField(fields[2].Groups[1].Value).ParseDateString("dd/MM/yyyy"),
						RunCount = ExtractNumericField(fields[3].Groups[1].Value),
						BestTime = RemoveHoursFromTime(ExtractTextField(fields[4].Groups[1].Value)).ParseTimeString()
					});
				}
				catch
				{
					// ignored
				}
			}

			return summaries;
		}

		private IList<ValsanonerVolunteerSummary> ParseVolunteerSummary(MatchCollection tableRows)
		{
			IList<ValsanonerVolunteerSummary> volunteerSummaries = new List<ValsanonerVolunteerSummary>();

			foreach (Match tableRow in tableRows)
			{
				try
				{
					var fields = Regex.Matches(tableRow.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline);
					// A blank or whitespace role name is stored as "Unknown".
					var roleName = ExtractTextField(fields[0].Groups[1].Value);
					volunteerSummaries.Add(new ValsanonerVolunteerSummary
					{
						Role = string.IsNullOrWhiteSpace(roleName) ? "Unknown" : roleName,
						Times = ExtractNumericField(fields[1].Groups[1].Value)
					});
				}
				catch
				{
					// ignored
				}
			}

			return volunteerSummaries;
		}

		private int ParseVolunteerCredits(string table)
		{
			try
			{
				// The second footer cell holds the count. With no footer, the text is empty,
				// fields[1] throws and the result is 0.
				var tableFooter = Regex.Match(table, "<tfoot>(.*?)</tfoot>", RegexOptions.Singleline).Groups[1].Value;
				var fields = Regex.Matches(tableFooter, "<td>(.*?)</td>", RegexOptions.Singleline);
				return ExtractNumericField(fields[1].Groups[1].Value);
			}
			catch
			{
				return 0;
			}
		}

		private IList<FreedomRunSummary> ParseFreedomSummary(MatchCollection tableRows)
		{
			IList<FreedomRunSummary> freedomRunSummaries = new List<FreedomRunSummary>();

			foreach (Match tableRow in tableRows)
			{
				try
				{
					// The cell order differs from the other tables: the date comes first, the time
					// second and the event name third.
					var fields = Regex.Matches(tableRow.Groups[1].Value, "<td>(.*?)</td>", RegexOptions.Singleline);
					freedomRunSummaries.Add(new FreedomRunSummary
					{
						ShortName = ExtractTextField(fields[2].Groups[1].Value),
						Date = ExtractTextField(fields[0].Groups[1].Value).ParseDateString("dd/MM/yyyy"),
						Time = RemoveHoursFromTime(ExtractTextField(fields[1].Groups[1].Value)).ParseTimeString()
					});
				}
				catch
				{
					// ignored
				}
			}

			return freedomRunSummaries;
		}

		private int ExtractNumericField(string field)
		{
			try
			{
				return int.Parse(ExtractTextField(field));
			}
			catch
			{
				return 0;
			}
		}

		private string ExtractTextField(string field)
		{
			try
			{
				// Link text follows the same one, two, or three-or-more segment rule as the
				// detailed parser but is trimmed. Other text has every tag removed, so "<span> 12
				// </span>" gives "12".
				if (field.Contains("href"))
				{
					var regex = Regex.Matches(field, ">(.*?)<", RegexOptions.Singleline);
					if (regex.Count > 2)
						return regex[1].Groups[1].Value.Trim();
					if (regex.Count == 1)
						return regex[0].Groups[1].Value.Trim();

					return string.Empty;
				}

				return GetNestedValue(field).Trim();
			}
			catch
			{
				return string.Empty;
			}
		}

		private string RemoveHoursFromTime(string time)
		{
			// TimeSpan.Parse reads "mm:ss" as hours and minutes, so a page time of "21:30" gets a
			// zero hours part first; unparseable text throws into the row's catch.
			var timeSpan = TimeSpan.Parse(time.Count(c => c == ':') == 1 ? "0:" + time : time);

			// Hours are folded into the minutes, e.g. 1:02:03 becomes 62:03.
			return $"{(int)timeSpan.TotalMinutes:00}:{timeSpan.Seconds:00}";
		}

		private string ExtractEventName(string field)
		{
			// Takes the first path segment after the host, or an empty string when the field has
			// no such link.
			var match = Regex.Match(field, @"href=""https?://.+?/(.+?)/");
			return match.Groups[1].Value;
		}

		private float ParsePercentage(string percentage)
		{
			try
			{
				return float.Parse(percentage.Replace("%", "").Trim(), CultureInfo.InvariantCulture);
			}
			catch
			{
				return 0;
			}
		}

		private ValsanonerRecentSummary ExtractUrl(ValsanonerRecentSummary valsanonerRecentSummary, string field)
		{
			// Only links containing /results/ followed by a number match. Otherwise BaseUrl and
			// Name are empty and RunNumber is 0, because TryParse of empty text yields 0.
			var match = Regex.Match(field, @"href=""(https?://.+?)/(.+?)/results/([0-9]+)");
			valsanonerRecentSummary.BaseUrl = match.Groups[1].Value ?? string.Empty;
			valsanonerRecentSummary.Name = match.Groups[2].Value ?? string.Empty;
			int.TryParse(match.Groups[3].Value, out var runNumber);
			valsanonerRecentSummary.RunNumber = runNumber;
			return valsanonerRecentSummary;
		}

		private Match GetTableBody(Match match)
		{
			// Without a tbody, the match fails and Groups[1].Value is empty, so GetTableRows finds
			// no rows.
			return Regex.Match(match.Groups[1].Value, "<tbody>(.*?)</tbody>", RegexOptions.Singleline);
		}

		private MatchCollection GetTableRows(string data)
		{
			// The opening tag's attributes are skipped lazily up to its first ">", and group 1
			// holds the row content.
			return Regex.Matches(data, "<tr(?:.*?)>(.*?)</tr>", RegexOptions.Singleline);
		}

		private string GetNestedValue(string value)
		{
			// Removes each span from "<" to the next ">", leaving HTML entities as they are.
			return Regex.Replace(value, "<.*?>", string.Empty);
		}
	}
}
