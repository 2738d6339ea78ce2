/*
 * Event series; values start at 1, so a default zero matches neither.
 */
namespace Valsano.Common
{
    public enum Series
    {
        Adult = 1,
        Junior = 2
    }
}
