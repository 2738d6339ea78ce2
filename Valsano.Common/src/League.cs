/*
 * League with its players, game-week progress and refresh timestamps, plus display strings derived
 * from them that are not serialized. Players starts as an empty list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Valsano.Common
{
    public class League
    {
        public League()
        {
            this.Players = new List<LeaguePlayer>();
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string CreatedBy { get; set; }
        public int GameWeek { get; set; }
        public int TotalGameWeeks { get; set; }
        public bool IsComplete { get; set; }
        public int TotalPlayers { get; set; }
        public bool IsPublic { get; set; }
        public List<LeaguePlayer> Players { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime NextRefreshDate { get; set; }
        public DateTime LastRefreshDate { get; set; }
        public DateTime LastUpdateDate { get; set; }

        /// <summary>
        /// e.g. a complete league at week 8 shows "Final standings after 8 weeks"; otherwise "Game
        /// week 3 of 8".
        /// </summary>
        [JsonIgnore]
        public string GameWeekSummary => this.IsComplete ? $"Final standings after {this.GameWeek} weeks" : $"Game week {this.GameWeek} of {this.TotalGameWeeks}";
        /// <summary>
        /// DateTime.MinValue marks a league that was never refreshed, so the text shows when
        /// scoring starts instead of the last update.
        /// </summary>
        [JsonIgnore]
        public string FormattedLastRefreshDate => this.LastRefreshDate == DateTime.MinValue ? $"Scoring starts on {DateParser.ToDateRelativeToWeekend(this.StartDate)}" : $"League last updated {DateParser.ToDateAndTimeAgo(this.LastRefreshDate, "dd MMMM yyyy")}";
        /// <summary>
        /// Uses the stored TotalPlayers, not Players.Count.
        /// </summary>
        [JsonIgnore]
        public string PlayerCount => $"{this.TotalPlayers} players";
        [JsonIgnore]
        public string FormattedGameWeek => $"GW {this.GameWeek} of {this.TotalGameWeeks}";
    }
}
