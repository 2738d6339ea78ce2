/*
 * Visibility level; Private is zero, so an unset value means private.
 */
namespace Valsano.Common
{
    public enum PrivacyMode
    {
        Private,
        Public,
        Friends
    }
}
