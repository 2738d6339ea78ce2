/*
 * Keeps the supporter list in memory and in storage, refreshing it from the API at most once per
 * 24 hours after the last attempt, in the same way as the stats cache. A set of supporter ids is
 * built from the list and used by IsPatreon. That set must be rebuilt whenever _supporters is
 * replaced, so it is rebuilt after loading from storage and after a successful API fetch. Until
 * LoadSupporters has run, the set is empty and IsPatreon returns false for every barcode.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valsano.Common;
using Valsano.Data;
using Valsano.Core.Api;

namespace Valsano.Core.Managers
{
    public class SupporterManager : ISupporterManager
    {
        private const int SupportersRefreshIntervalInHours = 24;
        private AppSupporters _supporters;
        private readonly IStorage _storage;
        private readonly IValsanoApi _valsanoApi;
        /// <summary>
        /// Holds supporter ids taken from the current list. The default string comparer makes
        /// matches exact and case-sensitive.
        /// </summary>
        private readonly HashSet<string> _lookup = new();

        public IList<AppSupporter> Patreons => _supporters?.Supporters ?? new List<AppSupporter>();
        public DateTime LastSupportersRefreshDate => _supporters?.LastRefreshDate ?? DateTime.MinValue;

        public SupporterManager(IStorage storage, IValsanoApi valsanoApi)
        {
            _storage = storage;
            _valsanoApi = valsanoApi;
        }

        public bool IsPatreon(string barcode)
        {
            // The barcode is compared against supporter ids, so a barcode counts only if it equals
            // an id exactly.
            return _lookup.Contains(barcode);
        }

        public async Task LoadSupporters()
        {
            try
            {
                if (_supporters == null)
                {
                    _supporters = LoadSupportersFromStorage();
                    // Builds the lookup straight after the first storage load, so IsPatreon works
                    // even if the API is never reached.
                    CreateLookup();
                }

                if (_supporters.LastRefreshAttemptDate < DateTime.UtcNow.Subtract(TimeSpan.FromHours(SupportersRefreshIntervalInHours)))
                {
                    var response = await _valsanoApi.GetSupporters(_supporters.LastRefreshAttemptDate);
                    if (response.Success)
                    {
                        _supporters = response.Data;
                        // Rebuilds the lookup from the new list; without this, IsPatreon would
                        // keep answering from the old list.
                        CreateLookup();
                        SaveSupportersToStorage();
                        return;
                    }

                    // A not-modified reply keeps the list and the lookup as they are and only
                    // moves the attempt date forward. Any other failure saves nothing.
                    if (response.NotModified)
                    {
                        _supporters.LastRefreshAttemptDate = DateTime.UtcNow;
                        SaveSupportersToStorage();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads through Patreons, so a null list gives an empty lookup. Blank ids are skipped, and
        /// repeated ids end up as one entry.
        /// </summary>
        private void CreateLookup()
        {
            _lookup.Clear();
            foreach (var supporter in Patreons)
            {
                if (!string.IsNullOrWhiteSpace(supporter.Id))
                {
                    _lookup.Add(supporter.Id);
                }
            }
        }

        private AppSupporters LoadSupportersFromStorage()
        {
            try
            {
                // If reading from storage fails, an empty supporters object is used, which leaves
                // the lookup empty.
                return _storage.Load<AppSupporters>(Filename.Supporters);
            }
            catch
            {
                return new AppSupporters();
            }
        }

        private void SaveSupportersToStorage()
        {
            try
            {
                _storage.Save(_supporters, Filename.Supporters);
            }
            catch { }
        }
    }

}
