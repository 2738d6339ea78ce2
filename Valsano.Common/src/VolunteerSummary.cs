/*
 * One volunteering stint at an event, serialized with Newtonsoft.Json. Only the event, date, role
 * and run-number fields round-trip; Achievements and the derived display members carry JsonIgnore.
 * After deserializing, Achievements therefore holds the constructor's empty list, and the fixed
 * EventType and EventTypeName values are rebuilt on read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Valsano.Common
{
    public class VolunteerSummary
    {
        public int EventId { get; set; }

        public string EventName { get; set; }

        public string EventShortName { get; set; }

        public DateTime Date { get; set; }

        public string RoleName { get; set; }

        public int RoleId { get; set; }

        public int RunNumber { get; set; }

        [JsonIgnore]
        public List<Achievement> Achievements { get; set; }

        [JsonIgnore]
        public string FormattedDate => DateParser.ToDateAgo(Date, "dd MMMM yyyy");

        [JsonIgnore]
        public EventType EventType => EventType.Volunteer;

        [JsonIgnore]
        public string EventTypeName => "volunteer";

        /// <summary>
        /// A case-sensitive match on "junior"; a null EventShortName makes the null-conditional
        /// call return null, and the == true check turns that into false.
        /// </summary>
        [JsonIgnore]
        public bool IsJunior => this.EventShortName?.Contains("junior") == true;

        public VolunteerSummary()
        {
            Achievements = new List<Achievement>();
        }
    }
}
