using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Parses one run's results page: its number from the heading, a row for each finisher or
	/// unknown runner, read from the row's data attributes, and one for each volunteer after them.
	/// </summary>
	public class ValsanoResultsParser : IValsanoParser<ValsanoEvent>
	{
		public ValsanoEvent Parse(string data)
		{
			var valsanoEvent = new ValsanoEvent
			{
				Number = Regex.Match(data, "<h3>.*?#([0-9]+)", RegexOptions.Singleline).Groups[1].Value,
				EventType = Regex.Match(data, "<h1>(.*?)</h1>").Groups[1].Value.Contains("junior") ? EventType.JuniorValsano : EventType.Valsano
			};
			var date = Regex.Match(data, "<span class=\"format-date\">(.*?)</span>").Groups[1].Value.ParseDateString("dd/MM/yyyy");

			var results = new List<ValsanoResult>();
			foreach (Match row in Regex.Matches(data, "<tr class=\"Results-table-row\"(.*?)>(.*?)</tr>", RegexOptions.Singleline))
			{
				var attributes = row.Groups[1].Value;
				var barcode = Regex.Match(row.Groups[2].Value, @"\?athleteNumber=([0-9]+)").Groups[1].Value;
				var time = Regex.Match(row.Groups[2].Value, "<td class=\"Results-table-td--time\">([0-9:]*)</td>").Groups[1].Value;
				var achievement = Attribute(attributes, "achievement");
				var pb = Attribute(attributes, "pb");

				results.Add(new ValsanoResult
				{
					Position = CastToInt(Attribute(attributes, "position")),
					Name = WebUtility.HtmlDecode(Attribute(attributes, "name")),
					Barcode = barcode,
					// A row without a time, such as an unknown runner's, gets no time to show.
					Time = string.IsNullOrEmpty(time) ? TimeSpan.MaxValue : time.ParseTimeString(),
					// A row without a personal best, such as an unknown runner's, has none known.
					PB = string.IsNullOrEmpty(pb) ? TimeSpan.MaxValue : pb.ParseTimeString(),
					AgeCategory = Attribute(attributes, "agegroup"),
					AgeGrade = CastToFloat(Attribute(attributes, "agegrade")),
					Gender = Attribute(attributes, "gender"),
					GenderPosition = CastToInt(Attribute(attributes, "genderposition")),
					Club = WebUtility.HtmlDecode(Attribute(attributes, "club")),
					TotalRuns = CastToInt(Attribute(attributes, "runs")),
					TotalVolunteers = CastToInt(Attribute(attributes, "vols")),
					IsPB = achievement == "New PB!",
					IsFirstTimer = achievement == "First Timer!",
					EventType = valsanoEvent.EventType,
					ResultType = string.IsNullOrEmpty(barcode) ? ValsanoResultType.Unknown : valsanoEvent.EventType == EventType.JuniorValsano ? ValsanoResultType.JuniorAthlete : ValsanoResultType.Athlete,
					Date = date
				});
			}

			// The volunteers follow the table as links to their profiles, with no position or time.
			var volunteers = Regex.Match(data, "<p class=\"volunteers\">(.*?)</p>", RegexOptions.Singleline).Groups[1].Value;
			var volunteerResults = Regex.Matches(volunteers, @"<a href=""[^""]*\?athleteNumber=([0-9]+)"">(.*?)</a>")
				.Select(link => new ValsanoResult
				{
					Name = WebUtility.HtmlDecode(link.Groups[2].Value),
					Barcode = link.Groups[1].Value,
					Time = TimeSpan.MaxValue,
					PB = TimeSpan.MaxValue,
					EventType = valsanoEvent.EventType,
					ResultType = ValsanoResultType.Volunteer,
					Date = date
				});

			valsanoEvent.Results = results.OrderBy(x => x.Position).Concat(volunteerResults).ToList();

			return valsanoEvent;
		}

		private string Attribute(string attributes, string key)
		{
			return Regex.Match(attributes, $"data-{key}=\"(.*?)\"").Groups[1].Value;
		}

		private int CastToInt(string field)
		{
			int.TryParse(field, out var number);
			return number;
		}

		private float CastToFloat(string field)
		{
			float.TryParse(field, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number);
			return number;
		}
	}
}
