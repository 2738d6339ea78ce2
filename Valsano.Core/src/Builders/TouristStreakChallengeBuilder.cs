/*
 * Builds the Tourist Streak challenge by scanning the event history for a run of five consecutive
 * records with no repeated EventName. It then fills five slots from that run and gives each of its
 * records an achievement.
 */
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders;

public class TouristStreakChallengeBuilder : IValsanoChallengeBuilder
{
    private const string Name = "Tourist Streak";
    private const int StreakLength = 5;
        
    public ValsanoChallenge Build(ChallengeData challengeData)
    {
        var items = new List<ValsanoChallengeItem>();

        var localValsanoEvents = new List<ChallengeEvent>();

        // Sliding window: on a repeat, every record up to and including the earlier copy is
        // dropped. For A, B, A, C the window goes [A], [A, B], [B, A], [B, A, C]. The scan stops
        // as soon as five are held; otherwise the window ends as the trailing run.
        for (var i = 0; i < challengeData.ValsanosAndVolunteers.Count; i++)
        {
            var repeatingEvent = localValsanoEvents.FirstOrDefault(x => x.EventName == challengeData.ValsanosAndVolunteers[i].EventName);
            if (repeatingEvent != null)
            {
                var index = localValsanoEvents.IndexOf(repeatingEvent);
                localValsanoEvents.RemoveRange(0, index + 1);
            }
                
            localValsanoEvents.Add(challengeData.ValsanosAndVolunteers[i]);

            if (localValsanoEvents.Count == StreakLength)
                break;
        }
            
        foreach (var index in Enumerable.Range(1, StreakLength))
        {
            var item = new ValsanoChallengeItem { Left = index.ToString("D2") };
            if (localValsanoEvents.Count >= index)
            {
                item.Centre = $"{localValsanoEvents[index - 1].EventShortName}\n{localValsanoEvents[index - 1].EventDate:dd MMM yyyy}";
                localValsanoEvents[index-1].AddAchievement(new Achievement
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
            Id = "64E662D5-CD62-4CD1-935A-31FA77385031",
            Name = Name,
            Description = $"Attend {StreakLength} different valsano locations in a row",
            CompletionDate = localValsanoEvents.Count == StreakLength ? localValsanoEvents.Last().EventDate : DateTime.MinValue
        };

        return challenge;
    }
}
