/*
 * Image reference holding alternative text and a source string.
 */
namespace Valsano.Common
{
    public class Image
    {
        public string Alt { get; set; }

        public string Source { get; set; }

    }
}
