/*
 * Message that carries a profile response, together with its name, barcode and a flag that
 * disables following.
 */
using Valsano.Common;
using Valsano.Website;

namespace Valsano.Messages
{
    public class ProfileUpdateMessage
    {
        public string Name { get; set; }
        public string Barcode { get; set; }
        public bool DisableFollow { get; set; }
        public ValsanoApiResponse<ValsanonerDetailed> Profile { get; set; }
    }
}
