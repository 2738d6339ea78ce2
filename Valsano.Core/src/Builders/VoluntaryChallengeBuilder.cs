/*
 * Builds the Voluntary challenge by expanding the profile's volunteer summaries into one entry per
 * time volunteered and listing the first twenty roles, without dates.
 */
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.Core.Builders;

public class VoluntaryChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Voluntary";
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();

        // Reversed, then each summary is repeated Times times. Summaries [A×2, B×1] give [B, A,
        // A], and a Times of zero adds nothing.
        var volunteerRoles = challengeData.Profile.VolunteerSummaries
            .AsEnumerable()
            .Reverse()
            .SelectMany(x => Enumerable.Range(1, x.Times).Select(y => x))
            .ToList();

        foreach (var index in Enumerable.Range(1, 20))
        {
            var item = new ValsanoChallengeItem { Left = index.ToString("D2") };
            if (volunteerRoles.Count >= index)
            {
                item.Centre = volunteerRoles[index - 1].Role ?? "";
            }
                
            items.Add(item);
        }

        var challenge = new ValsanoChallenge
        {
            Items = items,
            Id = "68DAA299-5298-4C04-9BA2-DA8BA6DB7FF8",
            Name = Name,
            Description = "Volunteer 20 times in any capacity",
            CompletionDate = DateTime.MinValue,
            CompletionDateUnavailable = true
        };

        return challenge;
    }
}
