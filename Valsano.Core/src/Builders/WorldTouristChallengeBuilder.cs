/*
 * Builds the World Tourist challenge with one item per active country. Each item lists the
 * distinct locations attended in that country, and the country's first record gets an achievement
 * valued by its short name. Events are matched to countries through the injected location manager:
 * they are grouped by country Name and looked up by each active country's Name. The items are
 * finally sorted by short name.
 */
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Builders;

public class WorldTouristChallengeBuilder : IValsanoChallengeBuilder
{
    private readonly IValsanoLocationManager _valsanoLocationManager;
    private const string Name = "World Tourist";
        
    public WorldTouristChallengeBuilder(IValsanoLocationManager valsanoLocationManager)
    {
        _valsanoLocationManager = valsanoLocationManager;
    }
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
        
        // ToDictionary throws if two active countries share a ShortName.
        var countries = _valsanoLocationManager.Countries.Where(x => x.IsActive).ToDictionary(x => x.ShortName, x => x);

        // GetLocation filters out unknown events before the Locations indexer is used, so both
        // lookups must agree on which EventName values exist.
        var events = challengeData.ValsanosAndVolunteers.Where(x => _valsanoLocationManager.GetLocation(x.EventName) != null)
            .GroupBy(x => _valsanoLocationManager.Locations[x.EventName].ValsanoCountry.Name)
            .ToDictionary(x => x.Key, x => x.Select(y => y));
            
        var completionDate = DateTime.MinValue;

        foreach (var country in countries.Values)
        {
            var item = new ValsanoChallengeItem { Left = country.ShortName };
                
            // Events in countries that are inactive or absent from the list are dropped, because
            // only active countries are visited.
            if (events.TryGetValue(country.Name, out var countryEvents))
            {
                var valsanoEvents = countryEvents.DistinctBy(x => x.EventShortName).Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
                item.Centre = string.Join("\n", valsanoEvents);
                item.ItemCount = valsanoEvents.Count;
                    
                completionDate =
                    countryEvents.First().EventDate > completionDate
                        ? countryEvents.First().EventDate
                        : completionDate;
                    
                countryEvents.First().AddAchievement(new Achievement
                {
                    Name = Name,
                    Value = country.ShortName
                });
            }
                
            items.Add(item);
        }

        var challenge = new ValsanoChallenge
        {
            Items = items.OrderBy(x => x.Left).ToList(),
            Id = "FFC82326-7A5C-464F-9FC4-074DDB44FE37",
            Name = Name,
            Description = "Attend a valsano in every country",
            CompletionDate = completionDate,
            CanRepeat = true
        };

        return challenge;
    }
}
