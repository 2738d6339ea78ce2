/*
 * Two account kinds; UserAccount reads different token fields for Authenticated than for any other
 * value.
 */
namespace Valsano.Common
{
    public enum AccountType
    {
        Guest,
        Authenticated
    }
}
