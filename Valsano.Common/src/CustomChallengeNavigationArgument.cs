/*
 * Defines a user-built challenge and its items, with display text and ownership checks. Two JSON
 * libraries' attributes appear here: the item's drag flag is hidden from Newtonsoft, while the
 * challenge's counts and derived values are hidden only from System.Text.Json. A challenge is in
 * the user's collection when it is owned or subscribed, and counts as synced once LastSyncDate
 * holds anything but DateTime.MinValue.
 */
using Newtonsoft.Json;

namespace Valsano.Common
{
    public class CustomChallengeItem
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public ChallengeItemType Type { get; set; }

        /// <summary>
        /// Newtonsoft's JsonIgnore keeps this transient drag state out of the item's serialized
        /// form.
        /// </summary>
        [JsonIgnore]
        public bool IsBeingDragged { get; set; }
    }

    public class CustomChallenge
    {
        public string UserId { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public CustomChallengeType Type { get; set; }
        public List<CustomChallengeItem> Items { get; set; }
        public List<string> CountryFilter { get; set; }
        public List<EventType> LimitToEventTypes { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        public int Version { get; set; }
        public PrivacyMode Privacy { get; set; }
        public bool IsSubscribed { get; set; }
        public bool IsOwned { get; set; }
        public string Username { get; set; }
        public DateTime LastSyncDate { get; set; }

        /// <summary>
        /// These attributes are the System.Text.Json ones, not Newtonsoft's, so only
        /// System.Text.Json skips this member and the ones below.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public int Downloads { get; set; }

        [System.Text.Json.Serialization.JsonIgnore]
        public int Subscribers { get; set; }

        [System.Text.Json.Serialization.JsonIgnore]
        public string FormattedDate => "Last updated " + DateParser.ToDateAndTimeAgo(UpdatedDate, "dd MMMM yyyy");

        [System.Text.Json.Serialization.JsonIgnore]
        public string FormattedMetrics => $"{Downloads} downloads | {Subscribers} subscribers";

        [System.Text.Json.Serialization.JsonIgnore]
        public string FormattedUsername => "By " + Username;

        [System.Text.Json.Serialization.JsonIgnore]
        public bool IsInCollection => IsOwned || IsSubscribed;

        /// <summary>
        /// An unset DateTime is DateTime.MinValue, so a new instance reports false until a sync
        /// time is stored.
        /// </summary>
        [System.Text.Json.Serialization.JsonIgnore]
        public bool HasBeenSynced => LastSyncDate != DateTime.MinValue;

        /// <summary>
        /// Starts all three lists empty, so callers can add to them without null checks.
        /// </summary>
        public CustomChallenge()
        {
            Items = new List<CustomChallengeItem>();
            CountryFilter = new List<string>();
            LimitToEventTypes = new List<EventType>();
        }

        /// <summary>
        /// A null or blank UserId allows editing whatever the sign-in state. Otherwise only a
        /// signed-in owner may edit; for example, IsOwned true with isSignedIn false gives false.
        /// </summary>
        public bool CanEdit(bool isSignedIn)
        {
            return string.IsNullOrWhiteSpace(UserId) || 
                (isSignedIn && IsOwned);
        }
    }
}
