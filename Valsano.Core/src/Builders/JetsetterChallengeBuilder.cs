/*
 * Builds a five-slot challenge from attended and volunteered events grouped by the country of
 * their location. Slot N shows the country and date of the first event in the Nth group, and that
 * event receives an achievement carrying N.
 */
using Valsano.Common;
using Valsano.Core.Managers;
using Valsano.Core.Models;

namespace Valsano.Core.Builders
{
    public class JetsetterChallengeBuilder : IValsanoChallengeBuilder
    {
        private const string Name = "Jetsetter";
        private readonly IValsanoLocationManager _valsanoLocationManager;

        public JetsetterChallengeBuilder(IValsanoLocationManager valsanoLocationManager)
        {
            _valsanoLocationManager = valsanoLocationManager;
        }

        public ValsanoChallenge Build(ChallengeData challengeData)
        {
            var items = new List<ValsanoChallengeItem>();

            // Events with no location from GetLocation are dropped before grouping, so the indexer
            // in the key selector runs only for located events. Groups keep the order in which
            // their first event appears in the input.
            var events = challengeData.ValsanosAndVolunteers.Where(x => _valsanoLocationManager.GetLocation(x.EventName) != null)
                .GroupBy(x => _valsanoLocationManager.Locations[x.EventName].ValsanoCountry.Name).ToList();

            foreach (int count in Enumerable.Range(1, 5))
            {
                // Slot labels are zero-padded, so 1 becomes "01".
                var item = new ValsanoChallengeItem { Left = count.ToString("D2") };

                if (count-1 < events.Count)
                {
                    item.Centre = $"{events[count - 1].Key}\n{events[count - 1].First().EventDate:dd MMM yyyy}";

                    events[count - 1].First().AddAchievement(new Achievement { Name = Name, Value = count.ToString() });
                }

                items.Add(item);
            }

            return new ValsanoChallenge
            {
                Items = items,
                Id = "FF11CB01-E563-498E-9F5A-4DB1B2EB8545",
                Name = Name,
                Description = "Attend a valsano in 5 different countries",
                CompletionDate = events.Count >= 5 ? events[4].First().EventDate : DateTime.MinValue
            };
        }
    }
}
