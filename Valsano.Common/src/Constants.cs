/*
 * Holds one fixed shared date that other code compares dates against.
 */
namespace Valsano.Common
{
    public static class Constants
    {
        public static readonly DateTime StartOfOneVolunteerCreditPerDayDate = new DateTime(2021, 10, 8);
    }
}
