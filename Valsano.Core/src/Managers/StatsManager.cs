/*
 * Caches general stats in memory and in storage, and refreshes them from the API only when the
 * last refresh attempt is more than 24 hours old. On its first call Load fills the cache from
 * storage. If the cache is stale, Load asks the API, passing the last attempt date. A successful
 * reply replaces and saves the cache, while a not-modified reply only moves the attempt date
 * forward. Any exception is swallowed, so the previous state stays in place.
 */
using System;
using System.Threading.Tasks;
using Valsano.Common;
using Valsano.Data;
using Valsano.Core.Api;

namespace Valsano.Core.Managers
{
    public class StatsManager : IStatsManager
    {
        private const int RefreshIntervalInHours = 24;
        private ValsanoStats<ValsanoGeneralStats> _stats;
        private readonly IStorage _storage;
        private readonly IValsanoApi _valsanoApi;

        /// <summary>
        /// Falls back to a fresh empty object, so callers get a non-null value even before Load has
        /// run.
        /// </summary>
        public ValsanoGeneralStats Stats => _stats?.Stats ?? new ValsanoGeneralStats();
        public DateTime LastRefreshDate => _stats?.LastRefreshDate ?? DateTime.MinValue;

        public StatsManager(IStorage storage, IValsanoApi valsanoApi)
        {
            _storage = storage;
            _valsanoApi = valsanoApi;
        }

        public async Task Load()
        {
            try
            {
                _stats ??= LoadFromStorage();

                // For example, an attempt 25 hours ago triggers a request, while one 23 hours ago
                // does nothing.
                if (_stats.LastRefreshAttemptDate < DateTime.UtcNow.Subtract(TimeSpan.FromHours(RefreshIntervalInHours)))
                {
                    var response = await _valsanoApi.GetGeneralStats(_stats.LastRefreshAttemptDate);
                    if (response.Success)
                    {
                        // The whole object, including its dates, is replaced by the API data.
                        _stats = response.Data;
                        SaveToStorage();
                        return;
                    }

                    // Any other failure saves nothing and leaves the attempt date unchanged, so
                    // the next Load asks the API again.
                    if (response.NotModified)
                    {
                        _stats.LastRefreshAttemptDate = DateTime.UtcNow;
                        SaveToStorage();
                    }
                }
            }
            catch { }
        }

        private ValsanoStats<ValsanoGeneralStats> LoadFromStorage()
        {
            try
            {
                // If reading from storage fails, an empty stats object is used instead.
                return _storage.Load<ValsanoStats<ValsanoGeneralStats>>(Filename.GeneralStats);
            }
            catch
            {
                return new ValsanoStats<ValsanoGeneralStats>();
            }
        }

        private void SaveToStorage()
        {
            try
            {
                _storage.Save(_stats, Filename.GeneralStats);
            }
            catch { }
        }
    }
}
