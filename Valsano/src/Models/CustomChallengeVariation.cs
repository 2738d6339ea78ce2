/*
 * Holds a title and description for one CustomChallengeType option.
 */
using Valsano.Common;

namespace Valsano.Models
{
    public class CustomChallengeVariation
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public CustomChallengeType Type { get; set; }
    }
}
