/*
 * Planner label; BackgroundColour carries System.Text.Json's JsonIgnore, so only Label is
 * serialized.
 */
using System.Text.Json.Serialization;

namespace Valsano.Common
{
    public class PlannerTag
    {
        public string Label { get; set; }

        [JsonIgnore]
        public string BackgroundColour { get; set; }
    }
}
