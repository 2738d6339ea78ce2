/*
 * Keeps a list of league summaries read once from a JSON file in storage and writes the whole list
 * back whenever it changes. The constructor loads the file and drops repeated Ids. Add and remove
 * save only when they actually alter the list. The deadline method does not use the stored data.
 */
using Valsano.Common;
using Valsano.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valsano.Core.Managers
{
    public class LeagueManager : ILeagueManager
    {
        private const string LeaguesDirectory = "Leagues";

        private readonly IStorage _storage;

        public List<LeagueSummary> Leagues { get; private set; }

        public LeagueManager(IStorage storage)
        {
            _storage = storage;

            var leagues = Load();

            // DistinctBy keeps the first entry for each Id, so a stored file holding two entries
            // for one league loads as a single league.
            Leagues = leagues.Leagues.DistinctBy(x => x.Id).ToList();  
        }

        public void AddLeague(LeagueSummary league)
        {
            // Duplicates are matched on Id only, so adding a league whose Id is already present
            // neither replaces the stored entry nor triggers a save.
            if (!Leagues.Any(x => x.Id == league.Id))
            {
                Leagues.Add(league);
                Save();
            } 
        }

        public void RemoveLeague(LeagueSummary league)
        {
            if (Leagues.Contains(league))
            {
                Leagues.Remove(league);
                Save();
            }
        }

        public DateTime GetCurrentGameWeekDeadline()
        {
            // Get next Sunday and adjust to local time
            var next = DateParser.NextDayOfWeek(DateTime.Now, DayOfWeek.Sunday);
            return new DateTime(next.Year, next.Month, next.Day, 17, 0, 0, DateTimeKind.Utc).ToLocalTime();
        }

        private void Save()
        {
            try
            {
                // Create directory first
                _storage.CreateDirectoryIfNotExists(LeaguesDirectory);

                // Save file
                _storage.SaveJson(new LeaguesSummary
                {
                    Leagues = Leagues
                }, LeaguesDirectory, LeaguesDirectory);
            }
            catch { }
        }

        private LeaguesSummary Load()
        {
            try
            {
                return _storage.LoadJson<LeaguesSummary>(LeaguesDirectory, LeaguesDirectory);
            }
            catch
            {
                return new LeaguesSummary();
            }
        }
    }
}
