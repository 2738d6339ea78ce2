/*
 * Scrapes an HTML table of special events using regular expressions. The first row is the header,
 * which supplies one or two special-event column names. Every later row becomes a
 * ValsanoSpecialEvent tagged with those names.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;

using Valsano.Common;


namespace Valsano.Website
{
	public class ValsanoSpecialEventParser : IValsanoParser<ValsanoSpecialEvents>
	{
		public ValsanoSpecialEvents Parse(string data)
		{
			List<ValsanoSpecialEvent> events = new List<ValsanoSpecialEvent>();

			// Without RegexOptions.Singleline the dot stops at line breaks, so each row must sit
			// on one line to match.
			MatchCollection rows = Regex.Matches(data, @"<tr(?:.*?)>(.*?)</tr>");
			
			if (rows.Count > 0)
			{
				(string specialEvent1Name, string specialEvent2Name) = ParseHeader(rows[0]);

				for (int index = 1; index < rows.Count; index++)
				{
					events.Add(ParseRow(rows[index], specialEvent1Name, specialEvent2Name));
				}
			}

			return new ValsanoSpecialEvents()
			{
				Events = events
			};
		}

		private (string, string) ParseHeader(Match header)
		{
			MatchCollection columns = Regex.Matches(header.Groups[1].Value, @"<th>(.*?)</th>");

			// Only the third and fourth header cells are used; a three-cell header means there is
			// no second special event, which is signalled by an empty name.
			if (columns.Count == 3)
			{
				return (columns[2].Groups[1].Value, string.Empty);
			}

			return (columns[2].Groups[1].Value, columns[3].Groups[1].Value);
		}

		private ValsanoSpecialEvent ParseRow(Match row, string specialEvent1Name, string specialEvent2Name)
		{
			MatchCollection columns = Regex.Matches(row.Groups[1].Value, @"<td(?:.*?)>(.*?)</td>");

			// Takes the first path segment of the first cell's link; for example, a link to
			// /riverside/results on any host gives riverside.
			string name = Regex.Match(columns[0].Groups[1].Value, @"href='https?://.+?/(.+?)/").Groups[1].Value;
			string special1Value = ExtractColumn(columns[2]);
			string special2Value = string.Empty;
			
			if (!string.IsNullOrWhiteSpace(specialEvent2Name))
			{
				special2Value = ExtractColumn(columns[3]);
			}

			return new ValsanoSpecialEvent
			{
				Name = name,
				SpecialEvent1Name = specialEvent1Name,
				SpecialEvent1Value = special1Value,
				SpecialEvent2Name = specialEvent2Name,
				SpecialEvent2Value = special2Value
			};
		}

		private string ExtractColumn(Match column)
		{
			string text = column.Groups[1].Value;

			// A cell with a link yields the link text, or Unknown when that text is blank; a cell
			// without a link yields X.
			if (text.Contains("<a href"))
			{
				string name = Regex.Match(text, @">(.*?)</a>").Groups[1].Value;
				if (!string.IsNullOrWhiteSpace(name))
				{
					return name;
				}

				return "Unknown";
			}

			return "X";
		}
	}
}
