/*
 * Turns a JSON array of search results into athlete lookups, splitting each label into a first and
 * a last name. Blank input gives an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Valsano.Common;

namespace Valsano.Website
{
	public class ValsanoAthleteSearchParser : IValsanoParser<ValsanonerLookups>
	{
		public ValsanonerLookups Parse(string data)
		{
			var valsanonerLookups = new List<ValsanonerLookup>();
			if (!string.IsNullOrWhiteSpace(data))
			{
				var valsanonerResults = JsonConvert.DeserializeObject<IEnumerable<ValsanoSearchResult>>(data);

				foreach (var result in valsanonerResults)
				{
					// The label is cut before the character preceding its last "(" and split at
					// the first space. For example, "First Middle Last (n)" gives "First" and
					// "Middle Last", and a single word leaves LastName null. The label must
					// contain "(" after at least one character, or Substring throws.
					valsanonerLookups.Add(new ValsanonerLookup
					{
						AthleteID = result.Id,
						FirstName = result.Label.Substring(0, result.Label.LastIndexOf("(") - 1).Trim().Split(' ', 2)[0],
						LastName = result.Label.Substring(0, result.Label.LastIndexOf("(") - 1).Trim().Split(' ', 2).ElementAtOrDefault(1)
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
