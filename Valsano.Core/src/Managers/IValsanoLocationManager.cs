using Valsano.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Core.Managers;

/// <summary>
/// Every event location and country, with cancellations and stats; Load fills them.
/// </summary>
public interface IValsanoLocationManager
{
	IList<ValsanoCountry> Countries { get; }
	IDictionary<string, ValsanoLocation> Locations { get; }
	DateTime LastCancellationRefreshDate { get; }
	DateTime LastStatsRefreshDate { get; }
	ValsanoLocation GetLocation(string name);
	ValsanoLocation GetLocation(int id);
	Task Load();
	Task LoadLocations();
}
