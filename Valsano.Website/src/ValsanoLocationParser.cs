/*
 * Turns a JSON event feed into a dictionary of locations keyed by event name. Parse deserializes
 * the text into the ValsanoLocations, Events and Feature classes declared below and indexes the
 * fixed country list by Id. It keeps only features whose country number appears in that list and
 * turns each one into a ValsanoLocation with its country, position, status and event type. The
 * country list is the only state and is never changed after construction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using Newtonsoft.Json;

using Valsano.Common;


namespace Valsano.Website
{
	public class ValsanoLocationParser : IValsanoParser<IDictionary<string, ValsanoLocation>>
	{
		public IDictionary<string, ValsanoLocation> Parse(string data)
		{
			// Newtonsoft matches JSON property names to these classes without regard to case, so
			// the feed's root must hold an Events object with a Features array.
			ValsanoLocations results = JsonConvert.DeserializeObject<ValsanoLocations>(data);
			// This is rebuilt on every call, and ToDictionary would throw if two entries shared an
			// Id, so Ids in _countries must stay unique.
			Dictionary<int, ValsanoCountry> countries = _countries.ToDictionary(x => x.Id, x => x);

			Dictionary<string, ValsanoLocation> locations = new Dictionary<string, ValsanoLocation>();

			foreach (Feature feature in results.Events.Features)
			{
				// Features whose country is missing from _countries are dropped without error; for
				// example, a CountryCode of 5 yields no entry.
				if (countries.ContainsKey(feature.Properties.CountryCode))
				{
					// Dictionary.Add throws ArgumentException when two kept features share an
					// EventName, so names must be unique across the feed. Coordinates come
					// longitude first, which is why Latitude reads index 1 and Longitude reads
					// index 0. A SeriesId of 2 maps to JuniorValsano, and any other value maps to
					// Valsano.
					locations.Add(feature.Properties.EventName, new ValsanoLocation
					{
						Id = feature.Id,
						Name = feature.Properties.EventName,
						ShortName = feature.Properties.EventShortName,
						Position = new Position { Latitude = feature.Geometry.Coordinates[1], Longitude = feature.Geometry.Coordinates[0] },
						Status = feature.Properties.Unavailable ? LocationStatus.Private : LocationStatus.Live,
						ValsanoType = feature.Properties.SeriesId == 2 ? EventType.JuniorValsano : EventType.Valsano,
						ValsanoCountry = countries[feature.Properties.CountryCode]
					});
				}
			}

			return locations;
		}

		/// <summary>
		/// Adding an entry here is what lets that country's features appear in Parse's result,
		/// matched on Id against Properties.CountryCode.
		/// </summary>
		private readonly IEnumerable<ValsanoCountry> _countries = new List<ValsanoCountry> {
			new ValsanoCountry { Id = 3, Name = "Australia", ShortName = "AUS", Url = "https://www.valsano.com.au" },
			new ValsanoCountry { Id = 4, Name = "Austria", ShortName = "AUT", Url = "https://www.valsano.co.at" },
			new ValsanoCountry { Id = 14, Name = "Canada", ShortName = "CAN", Url = "https://www.valsano.ca" },
			new ValsanoCountry { Id = 23, Name = "Denmark", ShortName = "DNK", Url = "https://www.valsano.dk" },
			new ValsanoCountry { Id = 30, Name = "Finland", ShortName = "FIN", Url = "https://www.valsano.fi" },
			new ValsanoCountry { Id = 31, Name = "France", ShortName = "FRA", Url = "https://www.valsano.fr" },
			new ValsanoCountry { Id = 32, Name = "Germany", ShortName = "DEU", Url = "https://www.valsano.com.de" },
			new ValsanoCountry { Id = 42, Name = "Ireland", ShortName = "IRL", Url = "https://www.valsano.ie" },
			new ValsanoCountry { Id = 44, Name = "Italy", ShortName = "ITA", Url = "https://www.valsano.it" },
			new ValsanoCountry { Id = 46, Name = "Japan", ShortName = "JPN", Url = "https://www.valsano.jp" },
			new ValsanoCountry { Id = 57, Name = "Malaysia", ShortName = "MYS", Url = "https://www.valsano.my" },
			new ValsanoCountry { Id = 64, Name = "Netherlands", ShortName = "NLD", Url = "https://www.valsano.co.nl" },
			new ValsanoCountry { Id = 65, Name = "New Zealand", ShortName = "NZL", Url = "https://www.valsano.co.nz" },
			new ValsanoCountry { Id = 67, Name = "Norway", ShortName = "NOR", Url = "https://www.valsano.no" },
			new ValsanoCountry { Id = 74, Name = "Poland", ShortName = "POL", Url = "https://www.valsano.pl" },
			new ValsanoCountry { Id = 79, Name = "Russia", ShortName = "RUS", Url = "https://www.valsano.ru" },
			new ValsanoCountry { Id = 82, Name = "Singapore", ShortName = "SGP", Url = "https://www.valsano.sg" },
			new ValsanoCountry { Id = 85, Name = "South Africa", ShortName = "ZAF", Url = "https://www.valsano.co.za" },
			new ValsanoCountry { Id = 88, Name = "Sweden", ShortName = "SWE", Url = "https://www.valsano.se" },
			new ValsanoCountry { Id = 97, Name = "UK", ShortName = "GBR", Url = "https://www.valsano.org.uk" },
			new ValsanoCountry { Id = 98, Name = "USA", ShortName = "USA", Url = "https://www.valsano.us" }
		};
	}

	public class ValsanoLocations
	{
		public Events Events { get; set; }
	}

	public class Events
	{
		public IEnumerable<Feature> Features { get; set; }
	}

	public class Feature
	{
		public int Id { get; set; }
		public Geometry Geometry { get; set; }
		public Properties Properties { get; set; }
	}

	public class Geometry
	{
		/// <summary>
		/// Each point holds two numbers with longitude first, which is the order Parse relies on.
		/// </summary>
		public double[] Coordinates { get; set; }
	}

	public class Properties
	{
		public string EventName { get; set; }
		public string EventShortName { get; set; }
		/// <summary>
		/// Compared against ValsanoCountry.Id, not a text code.
		/// </summary>
		public int CountryCode { get; set; }
		public int SeriesId { get; set; }
		/// <summary>
		/// When this is true, Parse marks the location Private; otherwise it marks it Live.
		/// </summary>
		public bool Unavailable { get; set; }
	}

	public class ValsanoSearchResult
	{
		public string Id { get; set; }
		public string Label { get; set; }
	}
}
