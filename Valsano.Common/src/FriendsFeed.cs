/*
 * Friends feed with its last update time and a map from string key to lists of Event; the
 * dictionary starts empty so callers can add without a null check.
 */
using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    public class FriendsFeed
    {
        public FriendsFeed()
        {
            this.Items = new Dictionary<string, List<Event>>();
        }

        public DateTime LastUpdatedDate { get; set; }
        public Dictionary<string, List<Event>> Items { get; set; }
    }
}
