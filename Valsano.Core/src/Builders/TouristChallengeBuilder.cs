/*
 * Builds the 20-slot Tourist challenge from the distinct locations in the event history. Slot n
 * holds the nth location in order of first appearance, and that location's first record gets an
 * achievement valued by the slot number.
 */
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Builders;

public class TouristChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Tourist";
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
            
        // GroupBy keeps keys in first-appearance order, so First() of each group is the earliest
        // record, in sequence order, for that location.
        var valsanoEvents = challengeData.ValsanosAndVolunteers.GroupBy(x => x.EventShortName).ToList();
            
        var completionDate = DateTime.MinValue;

        foreach (var index in Enumerable.Range(1, 20))
        {
            var item = new ValsanoChallengeItem { Left = index.ToString("D2") };
            // Locations past the twentieth are ignored. With three locations, slots 04 to 20 stay
            // empty.
            if (valsanoEvents.Count >= index)
            {
                item.Centre = $"{valsanoEvents[index - 1].First().EventShortName}\n{valsanoEvents[index - 1].First().EventDate:dd MMM yyyy}";
                completionDate = valsanoEvents[index - 1].First().EventDate > completionDate ? valsanoEvents[index-1].First().EventDate : completionDate;
                valsanoEvents[index - 1].First().AddAchievement(new Achievement
                {
                    Name = Name,
                    Value = index.ToString("D2")
                });
            }
                
            items.Add(item);
        }

        var challenge = new ValsanoChallenge
        {
            Items = items,
            Id = "75DDADEE-7994-40BC-81BC-071C09F3F305",
            Name = Name,
            Description = "Attend 20 different valsano locations",
            CompletionDate = completionDate
        };

        return challenge;
    }
}
