/*
 * Pairs a display title with a ChallengeItemType value.
 */
using Valsano.Common;

namespace Valsano.Models
{
    public class CustomChallengeItemVariation
    {
        public string Title { get; set; }
        public ChallengeItemType Type { get; set; }
    }
}
