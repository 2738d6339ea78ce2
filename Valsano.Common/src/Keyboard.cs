/*
 * Keyboard kind to request for an input field; Default is the zero value.
 */
namespace Valsano.Common
{
    public enum Keyboard
    {
        Default,
        Numeric,
        Text
    }
}
