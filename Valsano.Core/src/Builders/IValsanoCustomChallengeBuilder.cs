using Valsano.Common;

namespace Valsano.Core.Builders;

/// <summary>
/// Builds a challenge that the runner made from its filters.
/// </summary>
public interface IValsanoCustomChallengeBuilder
{
	ValsanoChallenge Build(ChallengeData challengeData, CustomChallenge customChallenge);
}
