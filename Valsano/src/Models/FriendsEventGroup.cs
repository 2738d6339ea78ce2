/*
 * Groups friends' events by date, event type and location for display. The date is shown with the
 * "dd MMMM yyyy" format through DateParser.ToDateAgo.
 */
using Valsano.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Models
{
    public class FriendsEventGroup
    {
        public DateTime Date { get; set; }
        public string EventTypeName { get; set; }
        public string Location { get; set; }
        public List<Event> Events { get; set; }
        public string FormattedDate => DateParser.ToDateAgo(Date, "dd MMMM yyyy");
        public string FormattedLocation
        {
            get
            {
                // Events must not be null. With location "Park" and a first event numbered 42, the
                // result is "Park | #42". A run number of 0 or less adds nothing, and an empty
                // list gives the location, or "" when the location is null.
                var firstEvent = Events.FirstOrDefault();
                return firstEvent != null
                    ? $"{Location + (firstEvent.RunNumber > 0 ? $" | #{firstEvent.RunNumber}" : string.Empty)}"
                    : Location ?? "";
            }
        }
    }
}
