/*
 * Builds the Volunteer Tourist challenge from the distinct locations where the user volunteered.
 * Up to ten slots are filled in order of first appearance, and each location's first volunteer
 * record gets an achievement valued by the slot number.
 */
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Builders;

public class VolunteerTouristChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Volunteer Tourist";
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
            
        // Records whose short name is the literal UNSET are excluded, so they never count as a
        // location.
        var volunteerEvents = challengeData.Volunteers.Where(x => x.EventShortName != "UNSET").GroupBy(x => x.EventShortName).ToList();
        var completionDate = DateTime.MinValue;

        foreach (var index in Enumerable.Range(1, 10))
        {
            var item = new ValsanoChallengeItem { Left = index.ToString("D2") };
            if (volunteerEvents.Count >= index)
            {
                item.Centre = $"{volunteerEvents[index - 1].First().EventShortName}\n{volunteerEvents[index - 1].First().EventDate:dd MMM yyyy}";
                // Tracks the latest of the first-volunteer dates across the filled slots, or
                // MinValue when there are none.
                completionDate = volunteerEvents[index - 1].First().EventDate > completionDate ? volunteerEvents[index-1].First().EventDate : completionDate;
                volunteerEvents[index-1].First().AddAchievement(new Achievement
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
            Id = "2FCE5FFB-D0C9-4555-B5FE-D9177CE36AD0",
            Name = Name,
            Description = "Volunteer at 10 different valsano locations",
            CompletionDate = completionDate
        };

        return challenge;
    }
}
