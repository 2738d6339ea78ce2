namespace Valsano.Common
{
    /// <summary>
    /// A valsanoner cached locally, with separate stamps for partial and full activity refreshes.
    /// </summary>
    public class CachedValsanoner
    {
        public DateTime LastActivitiesUpdateDate { get; set; }
        public DateTime LastFullActivitiesUpdateDate { get; set; }
        public ValsanonerDetailed Valsanoner { get; set; }

        public CachedValsanoner()
        {
            // Starts with an empty profile so callers never meet a null Valsanoner.
            Valsanoner = new ValsanonerDetailed();
        }
    }
}
