/*
 * Holds a planner's id, its items, a privacy mode and creation and update times.
 */
namespace Valsano.Common
{
    public class EventPlanner
    {
        public string Id { get; set; }
        public List<EventPlannerItem> Items { get; set; }
        public PrivacyMode Privacy { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
