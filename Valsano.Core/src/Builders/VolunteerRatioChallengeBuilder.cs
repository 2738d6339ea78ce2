/*
 * Builds the Volunteer Ratio challenge by computing volunteer credits as a percentage of valsanos
 * attended. Each threshold from 1% to 10% that the percentage reaches is marked completed.
 */
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class VolunteerRatioChallengeBuilder : IValsanoChallengeBuilder
{
    private readonly int[] _items = [1,2,3,4,5,6,7,8,9,10];
        
    private const string Name = "Volunteer Ratio";
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();

        // For example, 3 credits over 40 valsanos gives 7.5, which completes 1% to 7%. With no
        // valsanos the ratio is 100 if any credits exist, otherwise 0.
        var ratio = challengeData.Valsanos.Any()
                            ? ((double)(challengeData.Profile.VolunteerCredits) / challengeData.Valsanos.Count) * 100
                            : !challengeData.Valsanos.Any() && challengeData.Profile.VolunteerCredits > 0
                                ? 100
                                : 0;

        foreach (var index in _items)
        {
            var item = new ValsanoChallengeItem{ Left = $"{index}%"};
            // The integer threshold is compared against the double ratio, so 10% needs a ratio of
            // at least 10.0.
            if (index <= ratio)
            {
                item.Centre = "Completed";
            }
                
            items.Add(item);
        }

        var challenge = new ValsanoChallenge
        {
            Items = items,
            Id = "D1F0E8C7-F2A2-429C-891E-25A1E53D64DD",
            Name = Name,
            Description = "Maintain a volunteer ratio of 10% or more",
            CompletionDate = DateTime.MinValue,
            CompletionDateUnavailable = true
        };

        return challenge;
    }
}
