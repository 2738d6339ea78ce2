using System.Collections.Generic;
using Newtonsoft.Json;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Turns the athlete search JSON into lookups of barcode and name.
	/// </summary>
	public class ValsanoAthleteSearchParser : IValsanoParser<ValsanonerLookups>
	{
		public ValsanonerLookups Parse(string data)
		{
			var valsanonerLookups = new List<ValsanonerLookup>();
			// Blank input gives an empty list instead of a deserialisation error.
			if (!string.IsNullOrWhiteSpace(data))
			{
				var valsanonerResults = JsonConvert.DeserializeObject<IEnumerable<ValsanoSearchResult>>(data);

				foreach (var result in valsanonerResults)
				{
					valsanonerLookups.Add(new ValsanonerLookup
					{
						Barcode = result.Id,
						Name = result.Label.Substring(0, result.Label.LastIndexOf("(") - 1).Trim()
					});
				}
			}

			return new ValsanonerLookups
			{
				Valsanoners = valsanonerLookups
			};
		}
	}
}
