/*
 * Stored profile with barcode, name and flags; FormattedBarcode prefixes "A", so "123" shows as
 * "A123".
 */
namespace Valsano.Common
{
    public class User
    {
        public string Barcode { get; set; }
        public string FormattedBarcode { get => "A" + Barcode; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool IsIncludedInFeed { get; set; }
    }
}
