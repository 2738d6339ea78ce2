/*
 * Parses a JSON event feed into a dictionary of locations keyed by name. Each event is joined to a
 * caller-supplied country by country code and to a region from the same feed by region id. Events
 * whose country code matches no supplied country are dropped. The passed-in countries are also
 * changed: regions seen for a country are added to its SubRegions, an inactive country becomes
 * active when any of its events is live or coming soon, and every country's SubRegions list is
 * finally sorted by name.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Valsano.Common;
using Valsano.Core.Models;
using ValsanoLocation = Valsano.Common.ValsanoLocation;
using EventData = Valsano.Core.Models.EventData;

namespace Valsano.Core.Loaders
{
    public class LocationLoader : ILocationLoader
    {
        public IDictionary<string, ValsanoLocation> LoadLocations(string data, IEnumerable<ValsanoCountry> countries)
        {
            var result = JsonConvert.DeserializeObject<EventData>(data);
            // ToDictionary throws on a repeated id, here and for the regions below, so the whole
            // load fails on duplicates.
            var countryLookup = countries.ToDictionary(x => x.Id, x => x);
            var regionLookup = result.Regions.ToDictionary(x => x.Id, x => x);
            var locations = new Dictionary<string, ValsanoLocation>();

            var unknownCountry = new ValsanoCountry { Id = 999999, IsActive = false, Name = "Unknown", ShortName = "Unknown" };
            foreach (var valsano in result.Events)
            {
                // Events with a country code that is not among the supplied country ids are
                // skipped entirely.
                if (countryLookup.TryGetValue(valsano.CountryCode, out var country))
                {
                    // A region id missing from the feed's regions leaves region null, so the
                    // location gets no SubRegion and no second tag.
                    regionLookup.TryGetValue(valsano.RegionId, out var region);
                    // Series 2 maps to JuniorValsano and any other value to Valsano. Tags is
                    // copied into a new list, so the tags added below do not touch the event's own
                    // list.
                    var location = new ValsanoLocation
                    {
                        Id = valsano.Id,
                        Name = valsano.Name,
                        ShortName = valsano.ShortName,
                        Position = valsano.Position,
                        Status = valsano.Status,
                        ValsanoType = valsano.Series == 2 ? EventType.JuniorValsano : EventType.Valsano,
                        Tags = new List<LocationTag>(valsano.Tags),
                        ValsanoCountry = country ?? unknownCountry,
                        SubRegion = region
                    };
                    // The country tag id is "Region-" followed by the country name, and the name
                    // is also used as the label.
                    location.Tags.Add(new LocationTag { Id = "Region-" + location.ValsanoCountry.Name, Label = location.ValsanoCountry.Name });

                    if (location.SubRegion != null)
                    {
                        location.Tags.Add(new LocationTag
                        {
                            Id = "Region-" + location.SubRegion.Name,
                            Label = location.SubRegion.Name
                        });
                    }

                    // Add throws on a second event with the same name, which aborts the load.
                    locations.Add(location.Name, location);

                    // Regions are matched by id, so a region shared by several events is added to
                    // its country once.
                    if (region != null && !country.SubRegions.Any(x => x.Id == region.Id))
                    {
                        country.SubRegions.Add(region);
                    }

                    // Activity only moves from false to true here, so one live or coming-soon
                    // event keeps the country active whatever later events say.
                    if (!country.IsActive)
                    {
                        country.IsActive = valsano.Status == LocationStatus.Live || valsano.Status == LocationStatus.ComingSoon;
                    }
                }
            }

            foreach (var country in countries)
            {
                // Every supplied country is re-sorted, including those with no events, and gets a
                // new list object.
                country.SubRegions = country.SubRegions.OrderBy(x => x.Name).ToList();
            }

            return locations;
        }
    }
}
