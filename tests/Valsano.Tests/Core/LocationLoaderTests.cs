/*
 * Checks LocationLoader twice: once through the data CoreHarness loads, and once directly on an
 * inline JSON document with a caller-supplied country list.
 */
using Valsano.Common;
using Valsano.Core.Loaders;
using Valsano.Tests.TestSupport;

namespace Valsano.Tests.Core;

public class LocationLoaderTests
{
    [Fact]
    public void BundledEventsBecomeLocationsWithCountriesRegionsAndTags()
    {
        var harness = new CoreHarness();
        var countries = harness.LocationManager.Countries;

        var bushy = harness.LocationManager.GetLocation("bushy");
        // A location can be looked up by name or by numeric id.
        var juniors = harness.LocationManager.GetLocation(1001);

        Assert.Equal("Bushy Park", bushy.ShortName);
        Assert.Equal(EventType.Valsano, bushy.ValsanoType);
        Assert.Equal(EventType.JuniorValsano, juniors.ValsanoType);
        Assert.Equal("UK", bushy.ValsanoCountry.Name);
        Assert.Equal("London", bushy.SubRegion.Name);
        Assert.Contains(bushy.Tags, x => x.Id == "Region-London");
        Assert.Contains(countries.Single(x => x.Id == 97).SubRegions, x => x.Name == "Wales");
        Assert.True(countries.Single(x => x.Id == 42).IsActive);
        Assert.False(countries.Single(x => x.Id == 46).IsActive);
        // A name with no location returns null.
        Assert.Null(harness.LocationManager.GetLocation("nowhere"));
    }

    [Fact]
    public void EventsInUnknownCountriesAreDroppedAndComingSoonActivatesACountry()
    {
        var countries = new List<ValsanoCountry> { new() { Id = 3, Name = "Australia" } };
        var data = """
            {"Regions":[],"Events":[
             {"Id":1,"Name":"newfarm","ShortName":"New Farm","CountryCode":3,"Series":1,"Status":"ComingSoon","Position":{"Latitude":1,"Longitude":2},"Tags":[]},
             {"Id":2,"Name":"elsewhere","ShortName":"Elsewhere","CountryCode":99,"Series":2,"Status":"Live","Position":{"Latitude":1,"Longitude":2},"Tags":[]}]}
            """;

        // Only newfarm remains: the event in country 99 has no entry in the list and is dropped.
        // The result is keyed by event Name.
        var locations = new LocationLoader().LoadLocations(data, countries);

        Assert.Equal(new[] { "newfarm" }, locations.Keys);
        // The loader updates the caller's country in place, and a ComingSoon event alone is enough
        // to make it active.
        Assert.True(countries[0].IsActive);
    }
}
