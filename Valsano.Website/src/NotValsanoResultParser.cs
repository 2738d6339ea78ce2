/*
 * Turns an HTML results table into one event. Each row after the first is parsed into a result
 * from its data- attributes and cells, and any row that throws is dropped. Positions are then
 * numbered by finishing time on the same result objects that the returned list holds, so the
 * numbers show up in the results. The date range label comes from DateParser.NextDayOfWeek for
 * Sunday applied to the current clock, not from the page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	public class NotValsanoResultParser : IValsanoParser<NotValsanoEvent>
	{
		public NotValsanoEvent Parse(string data)
		{
			var notValsanoEvent = new NotValsanoEvent
			{
				DateRange = $"Week to {DateParser.NextDayOfWeek(System.DateTime.Now, System.DayOfWeek.Sunday).ToDateAgo("dd MMMM yyyy")}"
			};
			var notValsanoResults = new List<ValsanoResult>();

			// The first matched row is skipped, so it never becomes a result. Each match runs
			// lazily up to the first closing tr tag after its opening tag.
			var resultRows = Regex.Matches(data, "<tr.+?</tr>", RegexOptions.Singleline).Cast<Match>().Skip(1);
			foreach (var resultRow in resultRows)
			{
				// Any exception drops the row silently. For example, a row with fewer than six td
				// cells throws on the cell index.
				try
				{
					notValsanoResults.Add(ParseRow(resultRow.Value));
				}
				catch
				{
					// ignore
				}
			}

			// OrderBy is stable, so equal times keep page order. For example, list times 20:10,
			// 19:55 and 20:10 get positions 2, 1 and 3.
			var positions = notValsanoResults.OrderBy(x => x.Time).ToList();
			for (var i = 0; i < positions.Count; i++)
				positions[i].Position = i + 1;

			// This is a deferred query on the same key as the position sort, so results come back
			// in position order.
			notValsanoEvent.Results = notValsanoResults.OrderBy(x => x.Time.TotalSeconds);

			return notValsanoEvent;
		}

		private ValsanoResult ParseRow(string row)
		{
			var fields = Regex.Matches(row, "<td.*?</td>", RegexOptions.Singleline);
			return CreateFullResultWithPosition(row, fields);
		}

		/// <summary>
		/// Most values come from data- attributes on the row tag. Only the barcode (second cell)
		/// and the time (sixth cell) come from cells, so a row needs at least six cells or it
		/// throws.
		/// </summary>
		private ValsanoResult CreateFullResultWithPosition(string row, MatchCollection fields)
		{
			return new ValsanoResult
			{
				Name = WebUtility.HtmlDecode(ExtractRowHeaderDataItem(row, "name")),
				Barcode = ExtractBarcode(fields[1].Value),
				Time = ExtractField(fields[5].Value, ">([0-9:]+)<").ParseTimeString(),
				AgeCategory = ExtractRowHeaderDataItem(row, "agegroup"),
				AgeGrade = CastToFloat(ExtractRowHeaderDataItem(row, "agegrade")),
				Gender = ExtractRowHeaderDataItem(row, "gender"),
				Club = WebUtility.HtmlDecode(ExtractRowHeaderDataItem(row, "club")),
				TotalRuns = CastToInt(ExtractRowHeaderDataItem(row, "performances")),
				Date = ExtractRowHeaderDataItem(row, "date").ParseDateString("yyyy-MM-dd")
			};
		}

		/// <summary>
		/// Returns the first data-key value in the row, or an empty string when the attribute is
		/// absent. The key is placed into the pattern unescaped.
		/// </summary>
		private string ExtractRowHeaderDataItem(string row, string key)
		{
			try
			{
				return Regex.Match(row, $"data-{key}=\"(.*?)\"", RegexOptions.Singleline).Groups[1].Value;
			}
			catch
			{
				return string.Empty;
			}
		}

		private string ExtractField(string field, string pattern)
		{
			try
			{
				return Regex.Match(field, pattern, RegexOptions.Singleline).Groups[1].Value;
			}
			catch
			{
				return string.Empty;
			}
		}

		private string ExtractBarcode(string field)
		{
			try
			{
				return Regex.Match(field, @"\?athleteNumber=([0-9]+)", RegexOptions.Singleline).Groups[1].Value;
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Empty or unparseable text gives 0, because TryParse sets the out value to 0 when it
		/// fails.
		/// </summary>
		private int CastToInt(string field)
		{
			int number;
			int.TryParse(field, out number);
			return number;
		}

		/// <summary>
		/// Parsing follows the current culture's decimal separator, and a failure gives 0.
		/// </summary>
		private float CastToFloat(string field)
		{
			float number;
			float.TryParse(field, out number);
			return number;
		}
	}
}
