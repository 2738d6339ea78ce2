/*
 * Contract for asynchronously showing options, chosen by name or by id, and returning a string;
 * optional extra entries can go above or below.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Core.Managers;

public interface IValsanoOptionsManager
{
	Task<string> ShowOptions(string name, IEnumerable<string> additionalOptionsAbove = null, IEnumerable<string> additionalOptionsBelow = null);
	Task<string> ShowOptions(int id, IEnumerable<string> additionalOptionsAbove = null, IEnumerable<string> additionalOptionsBelow = null);
}
