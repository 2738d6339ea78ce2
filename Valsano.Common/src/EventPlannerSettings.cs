/*
 * Planner options; special events are included by default, while Sundays start off as false.
 */
namespace Valsano.Common
{
    public class EventPlannerSettings
    {
        public EventPlannerSettings() 
        {
            this.IncludeSpecialEvents = true;
        }

        public bool IncludeSundays { get; set; }
        public bool IncludeSpecialEvents { get; set; }
    }
}
