using Valsano.Common;
using System;
using System.Collections.Generic;

namespace Valsano.Core.Managers;

/// <summary>
/// The leagues the user belongs to, and the current game week's deadline.
/// </summary>
public interface ILeagueManager
{
	List<LeagueSummary> Leagues { get; }
	void AddLeague(LeagueSummary league);
	void RemoveLeague(LeagueSummary league);
	DateTime GetCurrentGameWeekDeadline();
}
