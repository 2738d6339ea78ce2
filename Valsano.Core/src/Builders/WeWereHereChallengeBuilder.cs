/*
 * Builds a single-item, repeatable We Were Here challenge listing every location in the event
 * history whose status is defunct. Each event is looked up by EventName through the injected
 * location manager.
 */
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Builders;

public class WeWereHereChallengeBuilder : IValsanoChallengeBuilder
{
    private readonly IValsanoLocationManager _valsanoLocationManager;
    private const string Name = "We Were Here";
        
    public WeWereHereChallengeBuilder(IValsanoLocationManager valsanoLocationManager)
    {
        _valsanoLocationManager = valsanoLocationManager;
    }
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
        
        var item = new ValsanoChallengeItem { Left = "01" };
        // Deferred query, so the location lookups run again on each Any, DistinctBy and First
        // below. Events with no known location are skipped.
        var alienEvents = challengeData.ValsanosAndVolunteers.Where(x =>
        {
            var location = _valsanoLocationManager.GetLocation(x.EventName);
            return location != null && location.Status is LocationStatus.Defunct;
        });

        if (alienEvents.Any())
        {
            var events = alienEvents.DistinctBy(x => x.EventShortName).Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
            item.Centre = string.Join("\n", events);
            item.ItemCount = events.Count;
            
            // Only the first matching record gets the achievement, and the achievement carries no
            // Value.
            alienEvents.First().AddAchievement(new Achievement
            {
                Name = Name
            });
        }
        
        items.Add(item);

        var challenge = new ValsanoChallenge
        {
            Items = items,
            Id = "3A87CF66-5DB0-4177-8458-5593421918D3",
            Name = Name,
            Description = "Previously attended a valsano that no longer exists or is not open to the public",
            CompletionDate = alienEvents.Any() ? alienEvents.First().EventDate : DateTime.MinValue,
            CanRepeat = true
        };

        return challenge;
    }
}
