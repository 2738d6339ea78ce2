/*
 * Event location status; Unknown is pinned at 999, apart from the 0 to 3 run.
 */
namespace Valsano.Common
{
    public enum LocationStatus
    {
        Live,
        Private,
        Defunct,
        ComingSoon,
        Unknown = 999
    }
}
