/*
 * Map display options; the constructor turns every visibility flag on, starts with an empty
 * country filter and follows the system theme, so a new instance shows everything.
 */
using System.Collections.Generic;

namespace Valsano.Common
{
    public class MapSettings
    {
        public MapSettings()
        {
            this.ShowVisitedEvents = true; 
            this.ShowNotVisitedEvents = true; 
            this.ShowCancellations = true; 
            this.ShowPlannedEvents = true; 
            this.ShowVolunteeredOnlyAsVisited = true;
            // Empty list, never null after construction, so the filter can be read without a
            // check.
            this.NENDYCountryFilter = new List<int>();
            this.Theme = Theme.System;
        }

        public bool ShowVisitedEvents { get; set; }        
        public bool ShowNotVisitedEvents { get; set; }        
        public bool ShowCancellations { get; set; }        
        public bool ShowPlannedEvents { get; set; }        
        public bool ShowVolunteeredOnlyAsVisited { get; set; }     
        public List<int> NENDYCountryFilter { get; set; }  
        public Theme Theme { get; set; }     
    }
}
