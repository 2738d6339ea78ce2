namespace Valsano.Common
{
    /// <summary>
    /// Drives the volunteer display and junior milestone choices in ValsanoResult.
    /// </summary>
    public enum ValsanoResultType
    {
        Athlete,
        JuniorAthlete,
        Volunteer,
        Unknown
    }
}
