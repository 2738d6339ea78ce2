/*
 * One event date in a schedule, with computed text for display. Tags starts as an empty list.
 * VolunteerRoster must be set before the roster properties are read, because they read its
 * Positions.
 */
using Valsano.Common;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Valsano.Models
{
    public class EventScheduleItem
    {
        public DateTime Date { get; set; }
        public int RunNumber { get; set; }
        public bool IsCancelled { get; set; }
        public ValsanoVolunteerRoster VolunteerRoster { get; set; }
        public string SpecialEventName { get; set; }
        public bool ShowEventNumberWarning { get; set; }
        public List<Tag> Tags { get; set; }

        public EventScheduleItem()
        {
            Tags = new List<Tag>();
        }
        /// <summary>
        /// The special event name is added in brackets only when it is not blank or whitespace.
        /// </summary>
        public string FormattedDate => DateParser.ToDateRelativeToWeekend(Date) + (!string.IsNullOrWhiteSpace(SpecialEventName) ? $" ({SpecialEventName})" : string.Empty);
        /// <summary>
        /// A run number of 0 is shown as "Not available".
        /// </summary>
        public string FormattedRunNumber => RunNumber != 0 ? RunNumber.ToString() : "Not available";
        /// <summary>
        /// Three filled roles out of five gives "3 / 5 roles". A cancelled event, or a roster with
        /// no positions, gives "Not available". When the event is cancelled, the roster is not read
        /// at all.
        /// </summary>
        public string FormattedVolunteerRoster => !IsCancelled && VolunteerRosterAvailable ? $"{VolunteerRoster.Positions.Count(x => x.IsFilled)} / {VolunteerRoster.Positions.Count()} roles" : "Not available";
        public bool VolunteerRosterAvailable => VolunteerRoster.Positions.Any();
    }
}
