/*
 * Banner identifiers; the only member is set to 1, so a default zero matches none.
 */
namespace Valsano.Common
{
    public enum Banner
    {
        CreateCustomChallenge = 1
    }
}
