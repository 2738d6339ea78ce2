/*
 * Named location filter whose Predicate decides which locations the tag matches.
 */
using System;

namespace Valsano.Common
{
    public class LocationTag
    {
        public string Id { get; set; }
        public string Label { get; set; }
        public Predicate<ValsanoLocation> Predicate { get; set; }
    }
}
