using Valsano.Common;

namespace Valsano.Core.Builders;

/// <summary>
/// Builds one core challenge from a runner's runs and volunteering.
/// </summary>
public interface IValsanoChallengeBuilder
{
	ValsanoChallenge Build(ChallengeData challengeData);
}
