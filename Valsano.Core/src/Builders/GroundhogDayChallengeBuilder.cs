/*
 * Walks the finishing results in their given order and collects pairs of adjacent entries with the
 * same event name and equal total seconds. The earlier entry of each pair goes to slot 01 and the
 * later to slot 02, as parallel lists. The later entry of the first pair gets the achievement, and
 * its date becomes the completion date.
 */
using Valsano.Common;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class GroundhogDayChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Groundhog Day";

    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        List<ValsanoChallengeItem> items = [];

        List<ChallengeEvent> valsanos = [];
        List<ChallengeEvent> groundhogValsanos = [];

        DateTime challengeDate = DateTime.MinValue;

        ChallengeEvent? previousValsano = null;

        // Only adjacent entries are compared, so a run of three equal results at one event yields
        // two pairs, and the middle entry appears in both lists.
        foreach (var valsano in challengeData.Valsanos)
        {
            if (previousValsano is not null && previousValsano.EventName == valsano.EventName)
            {
                if (previousValsano.Time.TotalSeconds == valsano.Time.TotalSeconds)
                {
                    valsanos.Add(previousValsano);
                    groundhogValsanos.Add(valsano);
                }
            }
            // Updated on every pass, match or not, so each entry is compared only with the one
            // just before it.
            previousValsano = valsano;
        }

        ValsanoChallengeItem firstHeat = new() { Left = "01" };
        ValsanoChallengeItem secondHeat = new() { Left = "02" };

        if (valsanos.Count > 0 && groundhogValsanos.Count > 0)
        {
            var groundHog1List = valsanos.Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
            firstHeat.Centre = string.Join("\n", groundHog1List);
            firstHeat.ItemCount = groundHog1List.Count;

            var groundHog2List = groundhogValsanos.Select(x => $"{x.EventShortName}\n{x.EventDate:dd MMM yyyy}").ToList();
            secondHeat.Centre = string.Join("\n", groundHog2List);
            secondHeat.ItemCount = groundHog2List.Count;

            challengeDate = groundhogValsanos[0].EventDate;
            groundhogValsanos[0].AddAchievement(new Achievement { Name = Name });
        }

        items.Add(firstHeat);
        items.Add(secondHeat);

        return new ValsanoChallenge
        {
            Items = items,
            Id = "C9E577AD-F311-4522-A83A-D0B6C0CF0321",
            Name = Name,
            Description = "Finish with the same time at the same location on two consecutive valsanos",
            CompletionDate = challengeDate,
            CanRepeat = true
        };
    }
}
