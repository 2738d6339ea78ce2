/*
 * Declares the challenge state and the calls that change it: the challenge lists, a settable
 * selected challenge and RecalculationRequired flag, an int OverallCompletion, and calls that
 * build, sync, add, update and remove challenges.
 */
using Valsano.Common;
using Valsano.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Core.Managers;

/// <summary>
/// The runner's core and custom challenges, built from their activities and synced with the API.
/// </summary>
public interface IValsanoChallengeManager
{
	List<ValsanoChallenge> AllChallenges { get; }
	List<CustomChallenge> CustomChallenges { get; }
	ValsanoChallenge SelectedChallenge { get; set; }
	bool RecalculationRequired { get; set; }
	int OverallCompletion { get; }
	List<ValsanoChallenge> EnabledChallenges { get; }
	List<ValsanoChallenge> CompletedChallengesWithDate { get; }
	void BuildCustomChallenge(ValsanonerDetailed valsanonerDetailed, CustomChallenge customChallenge);
	Task BuildChallenges(ValsanonerDetailed valsanonerDetailed);
	/// <summary>
	/// Takes a user id and a force flag and yields a ChallengeSyncResult.
	/// </summary>
	Task<ChallengeSyncResult> SyncChallenges(string userId, bool force);
	void AddOrUpdateCustomChallenge(CustomChallenge customChallenge);
	void RemoveCustomChallenge(string id);
}
