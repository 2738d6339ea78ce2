/*
 * A named special occasion on a date, with whether it is on or off.
 */
using System;

namespace Valsano.Common
{
    public class SpecialEvent
    {
        public string Name { get; set; }

        public DateTimeOffset Date { get; set; }

        public SpecialEventStatus Status { get; set; }

    }
}
