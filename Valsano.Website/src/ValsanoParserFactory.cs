using System;
using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Website
{
	/// <summary>
	/// Holds one parser for each type that a page of the website is read into.
	/// </summary>
	public class ValsanoParserFactory : IValsanoParserFactory
	{
		private readonly IDictionary<Type, object> _parsers = new Dictionary<Type, object>
		{
			{ typeof(ValsanoEvent), new ValsanoResultsParser() },
			{ typeof(ValsanoEventHistory), new ValsanoEventHistoryParser() },
			{ typeof(ValsanoVolunteering), new ValsanoVolunteerPositionsParser() },
			{ typeof(NotValsanoEvent), new NotValsanoResultParser() },
			{ typeof(ValsanoClubResults), new ValsanoClubResultsParser() },
			{ typeof(ValsanoStatistics), new ValsanoStatisticsParser() },
			{ typeof(Valsanoner), new ValsanoAthleteParser() },
			{ typeof(ValsanonerDetailed), new ValsanoAthleteDetailedParser() },
			{ typeof(ValsanonerLookup), new ValsanoAthleteSimpleParser() },
			{ typeof(ValsanonerLookups), new ValsanoAthleteSearchParser() },
			{ typeof(ClubLookups), new ValsanoClubSearchParser() },
			{ typeof(ValsanoSpecialEvents), new ValsanoSpecialEventParser() },
			{ typeof(IDictionary<string, ValsanoLocation>), new ValsanoLocationParser() },
			{ typeof(List<ValsanonerRecentSummary>), new ValsanonerRunNumbersParser() }
		};

		public IValsanoParser<T> GetParser<T>()
		{
			// The indexer throws KeyNotFoundException for a type that no parser reads.
			return (IValsanoParser<T>)_parsers[typeof(T)];
		}
	}
}
