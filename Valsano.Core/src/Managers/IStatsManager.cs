/*
 * Contract exposing general stats, their last refresh time, and asynchronous loading.
 */
using Valsano.Common;
using System;
using System.Threading.Tasks;

namespace Valsano.Core.Managers;

public interface IStatsManager
{
	ValsanoGeneralStats Stats { get; }
	DateTime LastRefreshDate { get; }
	Task Load();
}
