/*
 * Holds an event date with a list of special-event numbers and a name for them.
 */
namespace Valsano.Common
{
    public class EventDate
    {
        public DateTimeOffset Date { get; set; }
        public IList<int> SpecialEvents { get; set; }
        public string SpecialEventName { get; set; }
        /// <summary>
        /// Reads the list directly, relying on the constructor having set it to a non-null value.
        /// </summary>
        public bool HasSpecialEvents => SpecialEvents.Any();

        public EventDate()
        {
            SpecialEvents = new List<int>();
        }
    }
}
