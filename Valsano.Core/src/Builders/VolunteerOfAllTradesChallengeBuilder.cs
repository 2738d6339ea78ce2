/*
 * Builds the Volunteer of All Trades challenge by listing up to ten distinct volunteer roles from
 * the profile's summaries, without dates.
 */
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Builders;

public class VolunteerOfAllTradesChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Volunteer of All Trades";
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();

        // Times is ignored here: each role counts once, in order of first appearance in the
        // reversed summaries. A null Role forms its own group and shows as an empty string.
        var volunteerRoles = challengeData.Profile.VolunteerSummaries.AsEnumerable().Reverse().GroupBy(x => x.Role).ToList();

        foreach (var index in Enumerable.Range(1, 10))
        {
            var item = new ValsanoChallengeItem { Left = index.ToString("D2") };
            if (volunteerRoles.Count >= index)
            {
                item.Centre = volunteerRoles[index - 1].Key ?? "";
            }
                
            items.Add(item);
        }

        var challenge = new ValsanoChallenge
        {
            Items = items,
            Id = "FAD5D8C6-B207-47F3-AD7B-9C9803E10393",
            Name = Name,
            Description = "Volunteer in 10 different roles",
            CompletionDate = DateTime.MinValue,
            CompletionDateUnavailable = true
        };

        return challenge;
    }
}
