/*
 * Contract exposing a read-only Settings object with a Save operation.
 */
using Valsano.Common;

namespace Valsano.Core.Managers;

public interface IValsanoSettingsManager
{
	Settings Settings { get; }
	void Save();
}
