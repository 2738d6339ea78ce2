/*
 * App theme choice; System is zero and so the default.
 */
namespace Valsano.Common
{
    public enum Theme
    {
        System,
        Light,
        Dark
    }
}
