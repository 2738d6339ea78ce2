/*
 * Message that carries the loading state and the profile responses for both sides of a comparison.
 */
using Valsano.Common;

namespace Valsano.Messages
{
    public class CompareUpdateMessage
    {
        public bool IsLoading { get; set; }
        public ValsanoApiResponse<ValsanonerDetailed> YourProfile { get; set; }
        public ValsanoApiResponse<ValsanonerDetailed> TheirProfile { get; set; }
    }
}
