/*
 * Takes the first h2 heading as a name and splits it at the first space into a first name and the
 * rest; the rest is null when there is no space.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Valsano.Common;

namespace Valsano.Website
{
	public class ValsanoAthleteSimpleParser : IValsanoParser<Common.ValsanonerLookup>
	{
		public ValsanonerLookup Parse(string data)
		{
			var nameMatch = Regex.Match(data, "<h2>(.*?)</h2>", RegexOptions.Singleline);

			return new ValsanonerLookup
			{
				FirstName = nameMatch.Groups[1].Value.Split(' ', 2)[0],
				LastName = nameMatch.Groups[1].Value.Split(' ', 2).ElementAtOrDefault(1)
			};
		}
	}
}
