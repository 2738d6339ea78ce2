/*
 * Builds a one-item challenge for having attended the event named "bushy". The first matching
 * attendance, if any, marks the item completed with its date, receives the achievement tag and
 * supplies the challenge's completion date.
 */
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Builders;

public class WhereItAllStartedChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Where It All Started";
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();
        
        var item = new ValsanoChallengeItem
        {
            Left = "Bushy Park",
            ItemType = ChallengeItemType.NameEquals,
            Value = "Bushy Park"
        };
        // Matches the event name "bushy" exactly; the first entry in list order is used.
        var bushyEvent = challengeData.ValsanosAndVolunteers.FirstOrDefault(x => x.EventName == "bushy");
        // When nothing matches, Centre stays unset and CompletionDate below falls back to
        // DateTime.MinValue.
        if (bushyEvent != null)
        {
            item.Centre = $"Completed\n{bushyEvent.EventDate:dd MMM yyyy}";
            // The achievement is added to the matched attendance record itself, not to the
            // challenge.
            bushyEvent.AddAchievement(new Achievement
            {
                Name = Name
            });
        }
        items.Add(item);

        var challenge = new ValsanoChallenge
        {
            Items = items,
            Id = "E607CF8F-B849-4810-A12C-CC570E4DFD36",
            Name = Name,
            Description = "Attend Bushy, where valsano began in 2004",
            CompletionDate = bushyEvent != null ? bushyEvent.EventDate : DateTime.MinValue
        };

        return challenge;
    }
}
