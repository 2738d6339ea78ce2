/*
 * Stores and loads typed items as JSON files in a Cache folder through the injected storage, and
 * swallows storage errors so a failed cache read or write never reaches the caller. Saving also
 * starts a background prune, at most once every six hours per instance, which cuts the folder down
 * to 1000 files by deleting the least recently accessed ones. The prune timestamp is the only
 * shared mutable state, and a lock guards it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Valsano.Data;

namespace Valsano.Core.Managers
{
    public class CacheManager : ICacheManager
    {
        private const int MaxCacheItems = 1000;
        private const string CacheDirectory = "Cache";
        /// <summary>
        /// Starts at DateTime.MinValue, so the first successful save after construction triggers a
        /// prune check.
        /// </summary>
        private DateTime _lastPruneCheckDate;
        private readonly IStorage _storage;
        private readonly object _lock = new();
        public CacheManager(IStorage storage)
        {
            _storage = storage;
        }

        public void SaveItem<T>(string key, T item)
        {
            try
            {
                _storage.CreateDirectoryIfNotExists(CacheDirectory);
                _storage.SaveJson(item, key, CacheDirectory);

                // The check runs once outside the lock, so most saves skip locking, and again
                // inside it, so concurrent savers start only one prune.
                if (_lastPruneCheckDate.AddHours(6) <= DateTime.UtcNow)
                {
                    lock (_lock)
                    {
                        if (_lastPruneCheckDate.AddHours(6) <= DateTime.UtcNow)
                        {
                            // The timestamp is set before the prune starts, and the returned task
                            // is not awaited, so SaveItem returns without waiting for any
                            // deletions.
                            _lastPruneCheckDate = DateTime.UtcNow;
                            PruneFiles(); // Leave this to prune on its own thread
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public T GetItem<T>(string key)
        {
            try
            {
                return _storage.LoadJson<T>(key, CacheDirectory);
            }
            catch
            {
                // Any load failure gives the caller default(T), which is null for reference types.
                return default(T);
            }
        }

        public void DeleteItem(string key)
        {
            try
            {
                _storage.DeleteJson(key, CacheDirectory);
            }
            catch
            {
            }
        }

        private Task PruneFiles()
        {
            return Task.Run(() =>
            {
                var files = _storage.GetFiles(CacheDirectory);
                // Only prune when we have more than MaxCacheItems files
                if (files.Length > MaxCacheItems)
                {
                    // Example: 1003 files gives 3 deletions, namely the three files with the
                    // oldest last-access times.
                    var itemsToPrune = files.Length - MaxCacheItems;
                    // Find the least recently accessed files and delete them
                    var prunedFiles = files.Select(x => new
                    {
                        Path = x,
                        LastAccessed = File.GetLastAccessTimeUtc(x)
                    })
                    .OrderBy(x => x.LastAccessed)
                    .Take(itemsToPrune)
                    .ToList();

                    foreach (var file in prunedFiles)
                    {
                        File.Delete(file.Path);
                    }
                }
            });
        }
    }
}
