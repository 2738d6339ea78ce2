/*
 * Carries a custom challenge's definition for creation or update. It includes the challenge type,
 * its items, the country and event-type filters, the privacy mode, the user id and username, and a
 * current version number.
 */
using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Core.Models.Requests
{
    public class CreateUpdateChallengeRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public CustomChallengeType Type { get; set; }
        public List<CustomChallengeItem> Items { get; set; }
        public List<string> CountryFilter { get; set; }
        public List<EventType> LimitToEventTypes { get; set; }
        public string UserId { get; set; }
        public PrivacyMode Privacy { get; set; }
        public int CurrentVersion { get; set; }
        public string Username { get; set; }
    }
}
