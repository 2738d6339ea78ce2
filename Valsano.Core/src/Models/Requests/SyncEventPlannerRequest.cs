/*
 * Carries the list of event planner items to be synced.
 */
using System.Collections.Generic;
using Valsano.Common;

namespace Valsano.Core.Models.Requests
{
    public class SyncEventPlannerRequest
    {
        public List<EventPlannerItem> Items { get; set; }
    }
}
