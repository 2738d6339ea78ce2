/*
 * Reads an athlete page for a junior flag, an age category and the full run history. The history
 * comes from the third table body on the page; with fewer than three bodies, only the flag and the
 * category are set. Each history row becomes a run summary, and rows that throw are dropped.
 * Personal bests are then marked separately for junior and regular events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	public class ValsanoAthleteDetailedParser : IValsanoParser<ValsanonerDetailed>
	{
		public ValsanonerDetailed Parse(string data)
		{
			var valsanoner = new ValsanonerDetailed
			{
				IsJunior = IsJunior(data),
				AgeCategory = ParseAgeCategory(data)
			};

			// Each match captures one tbody's content, and index 2 is read as the history.
			var resultTables = Regex.Matches(data, @"<table(?:.*?)><tbody>(.*?)</tbody>", RegexOptions.Singleline);
			if (resultTables.Count < 3)
				return valsanoner;

			valsanoner.AllValsanos = ParseAllResultsSection(resultTables);

			return valsanoner;
		}

		private bool IsJunior(string data)
		{
			try
			{
				var ageCategory = Regex.Match(data, @"Most recently ran in [A-Z]+([0-9]+)-?([0-9]*) age category");

				// For a range such as 15-17, the upper bound 17 is tested; for a single age such
				// as 10, that age is tested. With no match, both groups are empty, int.Parse
				// throws, and the result is false.
				if (string.IsNullOrEmpty(ageCategory.Groups[2].Value))
					return int.Parse(ageCategory.Groups[1].Value) <= 17;

				return int.Parse(ageCategory.Groups[2].Value) <= 17;
			}
			catch
			{
				return false;
			}
		}
		private string ParseAgeCategory(string data)
		{
			// Category text is letters followed by digits with an optional hyphenated range. No
			// match gives an empty string.
			var match = Regex.Match(data, @"Most recent age category was ([A-Z]+[0-9]+-?[0-9]*)");
			if (!match.Success)
				return string.Empty;

			return match.Groups[1].Value;
		}

		private IList<ValsanonerRecentSummary> ParseAllResultsSection(MatchCollection resultTables)
		{
			IList<ValsanonerRecentSummary> lastRuns = new List<ValsanonerRecentSummary>();

			var resultRows = Regex.Matches(resultTables[2].Groups[1].Value, "<tr(?:.*?)>(.*?)</tr>", RegexOptions.Singleline);
			foreach (Match resultRow in resultRows)
			{
				try
				{
					// The second alternative consumes an empty <td/> cell with group 1 empty,
					// which keeps later cell indexes aligned. A row with fewer than seven cells
					// throws and is skipped.
					var fields = Regex.Matches(resultRow.Groups[1].Value, "<td>(.*?)</td>|(.*?)<td/>", RegexOptions.Singleline);

					var shortName = ExtractTextField(fields[0].Groups[1].Value) ?? string.Empty;
					var runSummary = new ValsanonerRecentSummary
					{
						ShortName = shortName,
						Date = ExtractTextField(fields[1].Groups[1].Value).ParseDateString("dd/MM/yyyy"),
						RunNumber = ExtractNumericField(fields[2].Groups[1].Value),
						OverallPosition = ExtractNumericField(fields[3].Groups[1].Value),
						Time = ExtractTextField(fields[4].Groups[1].Value).ParseTimeString(),
						AgeGrade = ParsePercentage(ExtractTextField(fields[5].Groups[1].Value)),
						EventType = shortName != null && shortName.Contains("junior") ? EventType.JuniorValsano : EventType.Valsano,
						IsAssisted = fields[6].Groups[1].Value.Contains("Assisted")
					};

					// The base URL and the event name come from the link in the run-number cell.
					lastRuns.Add(ExtractUrl(runSummary, fields[2].Groups[1].Value));
				}
				catch
				{
					// ignored
				}
			}

			if (lastRuns.Any())
			{
				var pb = TimeSpan.MaxValue;
				var pbJ = TimeSpan.MaxValue;
				// Walks from the end of the list to the start and flags a run as PB when it is
				// strictly faster than every run of its type already visited. For example, 20:00,
				// 21:00, 20:30 and 22:00 flag 22:00, 20:30 and 20:00. A tie is not flagged.
				for (var i = lastRuns.Count - 1; i >= 0; i--)
				{
					if (lastRuns[i].EventType == EventType.Valsano && lastRuns[i].Time < pb)
					{
						lastRuns[i].PB = true;
						pb = lastRuns[i].Time;
					}
					else if (lastRuns[i].EventType == EventType.JuniorValsano && lastRuns[i].Time < pbJ)
					{
						lastRuns[i].PB = true;
						pbJ = lastRuns[i].Time;
					}
				}
			}


			return lastRuns;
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
				// For a link, text between tags is chosen: one segment gives that segment, three
				// or more give the second, and exactly two give empty. Non-link text is returned
				// as it is, untrimmed.
				if (field.Contains("href"))
				{
					var regex = Regex.Matches(field, ">(.*?)<", RegexOptions.Singleline);
					if (regex.Count > 2)
						return regex[1].Groups[1].Value;
					if (regex.Count == 1)
						return regex[0].Groups[1].Value;

					return string.Empty;
				}

				return field;
			}
			catch
			{
				return string.Empty;
			}
		}

		private ValsanonerRecentSummary ExtractUrl(ValsanonerRecentSummary valsanonerRecentSummary, string field)
		{
			// Group 1 is the scheme and host up to the first slash, and group 2 is the first path
			// segment. With no match, both are empty.
			var match = Regex.Match(field, @"href=""(https?://.+?)/(.+?)/");
			valsanonerRecentSummary.BaseUrl = match.Groups[1].Value ?? string.Empty;
			valsanonerRecentSummary.Name = match.Groups[2].Value ?? string.Empty;
			return valsanonerRecentSummary;
		}

		private float ParsePercentage(string percentage)
		{
			try
			{
				// A value such as "65.43 %" becomes 65.43 whatever the current culture, and
				// anything unparseable gives 0.
				return float.Parse(percentage.Replace("%", "").Trim(), CultureInfo.InvariantCulture);
			}
			catch
			{
				return 0;
			}
		}
	}
}
