using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Tests.TestSupport;

/// <summary>
/// A session whose signed-in runner is the one given, for a view model built by a test.
/// </summary>
public sealed class FixedSession(ValsanonerDetailed runner) : IValsanoSessionManager
{
    public ValsanonerDetailed SignedInValsanoner => runner;
    public int SelectedEventNumber { get; set; }
    public IEnumerable<LocationTag> MapTags { get; set; }
    public void ResumeSession() { }
    public void NewSession(ValsanonerDetailed valsanonerDetailed) { }
    public void ClearSession() { }
}
