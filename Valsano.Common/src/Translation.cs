/*
 * Carries a language value.
 */
namespace Valsano.Common
{
    public class Translation
    {
        public string Language { get; set; }
    }
}
