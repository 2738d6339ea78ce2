/*
 * League player's standing and latest week result, with display strings for position, movement,
 * points and a meta line. Position zero means no position yet. Movement comes from comparing
 * Position with PreviousPosition, where a lower number is better.
 */
using Newtonsoft.Json;
using Valsano.Common.Extensions;
using System;
using System.Drawing;

namespace Valsano.Common
{
    public class LeaguePlayer
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public int TotalPoints { get; set; }
        public int Points { get; set; }
        public float AgeGrade { get; set; }
        public int Runs { get; set; }
        public int Volunteers { get; set; }
        public int Position { get; set; }
        public int PreviousPosition { get; set; }
        public DateTime JoinDate { get; set; }
        [JsonIgnore]
        private bool Volunteered => this.Points > 0 && this.AgeGrade == 0;
        [JsonIgnore]
        public string FormattedPosition => this.Position != 0 ? this.Position.ToString() : "-";
        /// <summary>
        /// Shows places gained or lost: previous 5 and now 2 gives "+3", previous 2 and now 5 gives
        /// "-3"; no previous position or no change gives "-".
        /// </summary>
        [JsonIgnore]
        public string FormattedPreviousPosition => this.PreviousPosition != 0 && this.PreviousPosition != this.Position ? this.PreviousPosition > this.Position ? $"+{this.PreviousPosition - this.Position}" : $"-{this.Position - this.PreviousPosition}" : "-";
        [JsonIgnore]
        public string FormattedTotalPoints => this.TotalPoints != 0 ? this.TotalPoints.ToString() : "-";
        [JsonIgnore]
        public string FormattedGameWeekPoints => this.Points != 0 ? $"+{this.Points}" : "-";
        /// <summary>
        /// e.g. "AG 62.5% | 10 Runs | 3 Volunteers", with "Volunteered" in place of the age grade
        /// when Volunteered holds.
        /// </summary>
        [JsonIgnore]
        public string FormattedMeta => $"{(Volunteered ? "Volunteered" : $"AG {this.AgeGrade}%")} | {this.Runs} Runs | {this.Volunteers} Volunteers";
        /// <summary>
        /// Follows the same cases as FormattedPreviousPosition: green when moving up, red when
        /// moving down, grey (153,153,153) when unchanged or with no previous position.
        /// </summary>
        [JsonIgnore]
        public string PositionChangeColour => this.PreviousPosition != 0 && this.PreviousPosition != this.Position ? this.PreviousPosition > this.Position ? Color.Green.ToHex() : Color.Red.ToHex() : Color.FromArgb(153, 153, 153).ToHex();
    }
}
