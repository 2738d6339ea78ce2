/*
 * Contract for a supporter list with its refresh time, a barcode lookup, and async loading.
 */
using Valsano.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valsano.Core.Managers;

public interface ISupporterManager
{
	IList<AppSupporter> Patreons { get; }
	DateTime LastSupportersRefreshDate { get; }
	bool IsPatreon(string barcode);
	Task LoadSupporters();
}
