namespace Valsano.Common
{
    /// <summary>
    /// Valsano is 0, so it is the default value for an unset field.
    /// </summary>
    public enum EventType
    {
        Valsano,
        JuniorValsano,
        Freedom,
        NotValsano,
        Volunteer,
        All,
        Challenge
    }
}
