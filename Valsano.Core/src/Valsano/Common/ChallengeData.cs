/*
 * Holds challenge event lists and a detailed profile, and picks which list a custom challenge
 * draws from based on its event types.
 */
using System.Collections.Generic;
using Valsano.Core.Models;

namespace Valsano.Common
{
    public class ChallengeData
    {
        public List<ChallengeEvent> Valsanos { get; set; }
        public List<ChallengeEvent> Volunteers { get; set; }
        public List<ChallengeEvent> ValsanosAndVolunteers { get; set; }
        public ValsanonerDetailed Profile { get; set; }

        public List<ChallengeEvent> GetValsanosAndVolunteersForCustomChallenge(List<EventType> eventTypes)
        {
            // A single Volunteer entry returns the volunteers-only list, even when other types are
            // present.
            if (eventTypes.Any(x => x == EventType.Volunteer))
            {
                return Volunteers;
            }

            return ValsanosAndVolunteers;
        }
    }
}
