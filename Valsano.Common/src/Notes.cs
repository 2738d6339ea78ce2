/*
 * Wrapper for a single note text.
 */
namespace Valsano.Common
{
    public class Notes
    {
        public string Text { get; set; }
    }
}
