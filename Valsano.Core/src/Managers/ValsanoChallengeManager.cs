/*
 * Builds challenge results from a detailed profile and keeps a list of custom challenge
 * definitions stored as JSON and in step with the server. Custom definitions load in the
 * constructor, but AllChallenges stays empty until BuildChallenges fills it with core challenges
 * followed by custom ones. Each challenge is flagged enabled unless it appears in the disabled
 * settings. SyncChallenges fetches subscribed challenges at most once per interval unless forced,
 * merges and saves them, and sets RecalculationRequired, which BuildChallenges clears after
 * rebuilding. Every build reads its events through GetChallengeData, which applies the junior and
 * volunteering settings.
 */
using Microsoft.AppCenter.Crashes;
using Valsano.Common;
using Valsano.Core.Api;
using Valsano.Core.Builders;
using Valsano.Core.Factories;
using Valsano.Core.Migration;
using Valsano.Core.Models;
using Valsano.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Valsano.Core.Managers
{
    public class ValsanoChallengeManager : IValsanoChallengeManager
    {
        /// <summary>
        /// Minimum gap between server syncs: after a sync at 10:00 UTC, an unforced call at 12:30
        /// returns success without contacting the server, while one at 13:30 syncs again.
        /// </summary>
        const int ChallengeSyncIntervalInHours = 3;

        private readonly IValsanoChallengeFactory _valsanoChallengeFactory;
        private readonly IValsanoSettingsManager _valsanoSettingsManager;
        private readonly IStorage _storage;
        private readonly IValsanoLocationManager _valsanoLocationManager;
        private readonly IValsanoApi _valsanoApi;
        
        public List<ValsanoChallenge> AllChallenges { get; private set; }
        public List<CustomChallenge> CustomChallenges { get; private set; }
        public ValsanoChallenge SelectedChallenge { get; set; }
        public bool RecalculationRequired { get; set; }
        public int OverallCompletion
        {
            get
            {
                var list = EnabledChallenges;
                var itemCount = list.Sum(x => x.Items.Count);
                // Guards the division below when no enabled challenge has items, which includes
                // the state before the first build, when AllChallenges is empty.
                if (itemCount == 0)
                {
                    return 0;
                }
                return (int)((list.Sum(x => x.CompletedItemsCount) / itemCount) * 100);
            }
        }
        public List<ValsanoChallenge> EnabledChallenges => AllChallenges.Where(x => x.IsEnabled).ToList();
        /// <summary>
        /// Challenges at 100 percent whose completion date is flagged unavailable are left out, so
        /// the descending date ordering only compares real dates.
        /// </summary>
        public List<ValsanoChallenge> CompletedChallengesWithDate => EnabledChallenges
            .Where(x => x.PercentageComplete == 100 && !x.CompletionDateUnavailable)
            .OrderByDescending(x => x.CompletionDate)
            .ToList();

        public ValsanoChallengeManager(IValsanoChallengeFactory valsanoChallengeFactory, 
            IValsanoSettingsManager valsanoSettingsManager, IStorage storage, 
            IValsanoLocationManager valsanoLocationManager, IValsanoApi valsanoApi)
        {
            _valsanoChallengeFactory = valsanoChallengeFactory;
            _valsanoSettingsManager = valsanoSettingsManager;
            _storage = storage;
            _valsanoLocationManager = valsanoLocationManager;
            _valsanoApi = valsanoApi;
            AllChallenges = new List<ValsanoChallenge>();
            CustomChallenges = LoadCustomChallenges();
        }

        /// <summary>
        /// Rebuilds one custom challenge from the current profile and makes it the selected
        /// challenge. An existing entry with the same Id is replaced at the same position, but a
        /// challenge whose Id is not yet in AllChallenges is selected without being added. Any
        /// failure leaves both AllChallenges and SelectedChallenge unchanged.
        /// </summary>
        public void BuildCustomChallenge(ValsanonerDetailed valsanonerDetailed, CustomChallenge customChallenge)
        {
            try
            {
                var builder = _valsanoChallengeFactory.GetCustomChallengeBuilder(customChallenge.Type);
                var challengeData = GetChallengeData(valsanonerDetailed);

                var challenge = builder.Build(challengeData, customChallenge);
                challenge.IsEnabled = true;
                challenge.Id = customChallenge.Id;

                // Update existing item
                var index = AllChallenges.FindIndex(x => x.Id == customChallenge.Id);
                if (index != -1)
                {
                    AllChallenges.RemoveAt(index);
                    AllChallenges.Insert(index, challenge);
                }

                // Set selected challenge
                SelectedChallenge = challenge;
            }
            catch { }
        }

        /// <summary>
        /// Runs on a worker thread and swaps in a fresh AllChallenges list, so callers must await
        /// the task before reading it. Achievements on every event and volunteer summary of the
        /// profile are cleared first, so each build starts from empty achievement lists.
        /// </summary>
        public Task BuildChallenges(ValsanonerDetailed valsanonerDetailed)
        {
            return Task.Run(() =>
            {
                AllChallenges = new List<ValsanoChallenge>();

                // Clear before start
                foreach (var valsanoEvent in valsanonerDetailed.AllValsanos)
                {
                    valsanoEvent.Achievements.Clear();
                }
                foreach (var volunteerEvent in valsanonerDetailed.VolunteerSummariesDetailed)
                {
                    volunteerEvent.Achievements.Clear();
                }

                var challengeData = GetChallengeData(valsanonerDetailed);

                // Build all core challenges
                foreach (var item in _valsanoChallengeFactory.GetCoreChallengeBuilders())
                {
                    // A failing builder is reported to crash tracking and skipped, so one bad
                    // challenge does not stop the others from being built.
                    try
                    {
                        var challenge = item.Build(challengeData);
                        challenge.IsEnabled = !_valsanoSettingsManager.Settings.ChallengeSettings.DisabledChallenges.Any(x => x.Id == challenge.Id);
                        AllChallenges.Add(challenge);
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                }

                // Migration runs before the custom builds so that each definition is built in its
                // migrated form.
                MigrateCustomChallenges();

                // Build all custom challenges
                foreach (var item in CustomChallenges)
                {
                    try
                    {
                        var builder = _valsanoChallengeFactory.GetCustomChallengeBuilder(item.Type);

                        var challenge = builder.Build(challengeData, item);
                        challenge.IsEnabled = !_valsanoSettingsManager.Settings.ChallengeSettings.DisabledChallenges.Any(x => x.Id == challenge.Id);
                        AllChallenges.Add(challenge);
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }
                }

                RecalculationRequired = false;
            });
        }

        public async Task<ChallengeSyncResult> SyncChallenges(string userId, bool force)
        {
            if (force || _valsanoSettingsManager.Settings.ChallengeSettings.LastSyncDate < DateTime.UtcNow.Subtract(TimeSpan.FromHours(ChallengeSyncIntervalInHours)))
            {
                var response = await _valsanoApi.GetSubscribedChallenges(userId);

                // LastSyncDate is only advanced on success, so after a failed request the next
                // unforced call tries again instead of waiting out the interval.
                if (response.Success)
                {
                    // Remove deleted owned or subscribed challenges
                    RemoveDeletedChallenges(response.Data);

                    // Ensure challenges are up to date
                    foreach (var item in response.Data)
                    {
                        item.LastSyncDate = DateTime.UtcNow;
                        AddOrUpdateCustomChallengeItem(item);
                    }

                    SaveCustomChallenges();

                    // Update config
                    _valsanoSettingsManager.Settings.ChallengeSettings.LastSyncDate = DateTime.UtcNow;
                    _valsanoSettingsManager.Save();

                    // Challenges need rebuilding
                    RecalculationRequired = true;

                    return new ChallengeSyncResult
                    {
                        Success = true,
                        Error = null
                    };
                }
                else
                {
                    return new ChallengeSyncResult
                    {
                        Success = false,
                        Error = response.Error
                    };
                }
            }

            return new ChallengeSyncResult
            {
                Success = true,
                Error = null
            };
        }

        public void AddOrUpdateCustomChallenge(CustomChallenge customChallenge)
        {
            AddOrUpdateCustomChallengeItem(customChallenge);
            SaveCustomChallenges();
        }

        private void RemoveDeletedChallenges(IEnumerable<CustomChallenge> customChallenges)
        {
            // Keeps local challenges that are neither owned nor subscribed, plus any owned or
            // subscribed one whose Id the server still returned. For example, a subscribed
            // challenge missing from the response is dropped.
            CustomChallenges = CustomChallenges.Where(x => (!x.IsOwned && !x.IsSubscribed) || customChallenges.Any(y => y.Id == x.Id)).ToList();
        }

        private void AddOrUpdateCustomChallengeItem(CustomChallenge customChallenge)
        {
            var item = CustomChallenges.FirstOrDefault(x => x.Id == customChallenge.Id);
            if (item == null)
            {
                CustomChallenges.Add(customChallenge);
            }
            else
            {
                // Replacing at the old index keeps the list order stable across syncs and edits.
                var index = CustomChallenges.IndexOf(item);
                CustomChallenges.Remove(item);
                CustomChallenges.Insert(index, customChallenge);
            }
        }

        public void RemoveCustomChallenge(string id)
        {
            CustomChallenges.RemoveAll(x => x.Id == id);
            SaveCustomChallenges();
        }
        
        private ChallengeData GetChallengeData(ValsanonerDetailed valsanonerDetailed)
        {
            var valsanos = valsanonerDetailed.AllValsanos
                .Where(x => _valsanoSettingsManager.Settings.ChallengeSettings.IncludeJuniorValsanos || x.EventType != EventType.JuniorValsano)
                .Select(ChallengeEvent.FromValsano)
                .Reverse()
                .ToList();

            // Because && binds tighter than ||, a volunteer event passes if it is non-junior with
            // 5k volunteering included, or junior with junior volunteering included. In both cases
            // its short name must not be UNSET.
            var volunteerEvents = valsanonerDetailed.VolunteerSummariesDetailed
                .Where(x => (!x.IsJunior && _valsanoSettingsManager.Settings.ChallengeSettings.Include5kVolunteering || x.IsJunior && _valsanoSettingsManager.Settings.ChallengeSettings.IncludeJuniorVolunteering) && x.EventShortName != "UNSET")
                .Select(ChallengeEvent.FromVolunteer)
                .Reverse()
                .ToList();

            // Valsanos come first in the concatenation, so when a valsano and a volunteer event
            // share a date and event name, DistinctBy keeps the valsano entry. The result is then
            // sorted by date, ascending.
            var valsanosAndVolunteers = valsanos.Concat(volunteerEvents).DistinctBy(x => new { x.EventDate, x.EventName }).OrderBy(x => x.EventDate).ToList();

            // Unlike the filtered lists above, Volunteers takes every volunteer summary regardless
            // of the volunteering settings.
            return new ChallengeData
            {
                Valsanos = valsanos,
                Volunteers = valsanonerDetailed.VolunteerSummariesDetailed.Select(ChallengeEvent.FromVolunteer).Reverse().ToList(),
                ValsanosAndVolunteers = valsanosAndVolunteers,
                Profile = valsanonerDetailed
            };
        }

        private void MigrateCustomChallenges()
        {
            bool requiresSave = false;
            foreach (var item in CustomChallenges)
            {
                try
                {
                    // Each definition is migrated in place. A failure is tracked, that item is
                    // left as it was, and the loop moves on to the rest.
                    if (CustomChallengeMigration.MigrateChallenge(item, _valsanoLocationManager))
                    {
                        requiresSave = true;
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
            }

            // Only required to resave if an update is required.
            if (requiresSave)
            {
                SaveCustomChallenges();
            }
        }

        private List<CustomChallenge> LoadCustomChallenges()
        {
            try
            {
                // A missing or unreadable file yields an empty list, so the manager starts with no
                // custom challenges.
                return _storage.LoadJson<List<CustomChallenge>>(Filename.CustomChallenges);
            }
            catch { }

            return new List<CustomChallenge>();
        }

        private void SaveCustomChallenges()
        {
            try
            {
                _storage.SaveJson(CustomChallenges, Filename.CustomChallenges);
            }
            catch { }
        }
    }
}
