/*
 * Holds which activity kinds challenges count, a list of disabled challenges and the last sync
 * time.
 */
namespace Valsano.Common
{
    public class ChallengeSettings
    {
        public bool Include5kVolunteering { get; set; }
        public bool IncludeJuniorValsanos { get; set; }
        public bool IncludeJuniorVolunteering { get; set; }
        public List<DisabledChallenge> DisabledChallenges { get; set; }
        public DateTime LastSyncDate { get; set; }

        /// <summary>
        /// Defaults switch all three include flags on and start with an empty disabled list, so a
        /// new instance counts everything.
        /// </summary>
        public ChallengeSettings()
        {
            Include5kVolunteering = true;
            IncludeJuniorValsanos = true;
            IncludeJuniorVolunteering = true;
            DisabledChallenges = new List<DisabledChallenge>();
        }
    }
}
