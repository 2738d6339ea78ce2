/*
 * Session contract: signed-in record, settable event number and map tags, and resuming, starting
 * or clearing a session.
 */
using Valsano.Common;
using System.Collections.Generic;

namespace Valsano.Core.Managers;

public interface IValsanoSessionManager
{
	ValsanonerDetailed SignedInValsanoner { get; }
	int SelectedEventNumber { get; set; }
	IEnumerable<LocationTag> MapTags { get; set; }
	void ResumeSession();
	void NewSession(ValsanonerDetailed valsanonerDetailed);
	void ClearSession();
}
