/*
 * Deserializes a JSON array of search results and copies each entry's Id and Label unchanged into
 * a club lookup, keeping input order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Valsano.Common;

namespace Valsano.Website
{
	public class ValsanoClubSearchParser : IValsanoParser<ClubLookups>
	{
		public ClubLookups Parse(string data)
		{
			var clubs = new List<ClubLookup>();
			var resultList = JsonConvert.DeserializeObject<IEnumerable<ValsanoSearchResult>>(data);

			foreach (var result in resultList)
			{
				clubs.Add(new ClubLookup
				{
					Id = result.Id,
					Name = result.Label
				});
			}

			return new ClubLookups
			{
				Clubs = clubs
			};
		}
	}
}
