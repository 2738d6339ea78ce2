/*
 * One location with two fixed special-event slots. Each slot has a name, a value and a planned
 * flag. AnyAvailability is true when either slot is planned.
 */
using Microsoft.Maui.Graphics;

namespace Valsano.Models
{
    public class SpecialEvent
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string SpecialEvent1Name { get; set; }
        public string SpecialEvent1Value { get; set; }
        public bool SpecialEvent1Planned { get; set; }
        public string SpecialEvent2Name { get; set; }
        public string SpecialEvent2Value { get; set; }
        public bool SpecialEvent2Planned { get; set; }
        public bool AnyAvailability => SpecialEvent1Planned || SpecialEvent2Planned;
    }
}
