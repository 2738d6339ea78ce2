using Valsano.Common;
using Valsano.Core.Builders;
using System.Collections.Generic;

namespace Valsano.Core.Factories;

/// <summary>
/// Hands out the core challenge builders and the builder for each custom challenge type.
/// </summary>
public interface IValsanoChallengeFactory
{
	IEnumerable<IValsanoChallengeBuilder> GetCoreChallengeBuilders();
	IValsanoCustomChallengeBuilder GetCustomChallengeBuilder(CustomChallengeType customChallengeType);
}
