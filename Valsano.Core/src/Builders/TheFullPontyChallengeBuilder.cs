/*
 * Builds the four-item Full Ponty challenge by checking the event history for each of a fixed set
 * of location short names. Each name becomes one item. A name found in the history is marked with
 * the date of its matched event, and that event gets an achievement carrying the name.
 */
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class TheFullPontyChallengeBuilder : IValsanoChallengeBuilder
{
    private readonly HashSet<string> _pontyValsanos =
    [
        "Pontefract",
        "Pontypool",
        "Pontypridd",
        "Pont y Bala"
    ];

    private const string Name = "The Full Ponty";
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var valsanoDetails = new List<ValsanoChallengeItem>();
            
        // Deferred query, so it runs again on every FirstOrDefault below. Names must match
        // EventShortName exactly, and DistinctBy keeps the first record per name in the order
        // ValsanosAndVolunteers supplies.
        var pontyEvents = challengeData.ValsanosAndVolunteers.Where(x => _pontyValsanos.Contains(x.EventShortName)).DistinctBy(x => x.EventShortName);
            
        var completionDate = DateTime.MinValue;

        foreach (var valsano in _pontyValsanos)
        {
            var item = new ValsanoChallengeItem
            {
                Left = valsano,
                ItemType = ChallengeItemType.NameEquals,
                Value = valsano
            };
                
            var valsanoEvent = pontyEvents.FirstOrDefault(x => valsano == x.EventShortName);

            if (valsanoEvent != null)
            {
                item.Centre = $"Completed\n{valsanoEvent.EventDate:dd MMM yyyy}";
                // Ends as the latest date among the matched names, or MinValue when none matched.
                completionDate = valsanoEvent.EventDate > completionDate ? valsanoEvent.EventDate : completionDate;
                    
                valsanoEvent.AddAchievement(new Achievement
                {
                    Name = Name,
                    Value = valsano
                });
            }
            valsanoDetails.Add(item);
        }

        var challenge = new ValsanoChallenge
        {
            Items = valsanoDetails,
            Id = "2AE5080F-411A-4048-8D9B-999CE63AB3C9",
            Name = Name,
            Description = "Attend all valsanos containing ponty or ponte",
            CompletionDate = completionDate
        };

        return challenge;
    }
}
