using Valsano.Tests.TestSupport;

namespace Valsano.Tests.Core;

public class HarnessSmokeTests
{
    [Fact]
    public void WhereItAllStartedIsCompletedByARunAtBushy()
    {
        var harness = new CoreHarness();
        var runner = new RunnerBuilder().Run("bushy", "Bushy Park", "2024-05-04").Build();

        var challenge = harness.Build(runner, "Where It All Started");

        Assert.True(challenge.Items.Single().IsComplete);
        Assert.Equal(10, harness.LocationManager.Locations.Count);
    }
}
