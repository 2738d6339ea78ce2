using Valsano.Common;
using System.Collections.Generic;

namespace Valsano.Core.Loaders;

/// <summary>
/// Turns the events feed into locations keyed by name.
/// </summary>
public interface ILocationLoader
{
	IDictionary<string, ValsanoLocation> LoadLocations(string data, IEnumerable<ValsanoCountry> countries);
}
