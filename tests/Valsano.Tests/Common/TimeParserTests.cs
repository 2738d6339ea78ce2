using Valsano.Common;

namespace Valsano.Tests.Common;

public class TimeParserTests
{
    [Fact]
    public void ParsesMinutesAndSeconds()
    {
        Assert.Equal(new TimeSpan(0, 25, 3), "25:03".ParseTimeString());
    }
}
