/*
 * Works out the pace needed to finish a run in a target time given as hours, minutes and seconds.
 * It then compares that pace with the signed-in user's most recent run. The setters keep every
 * input digit-only. Calculate parses the inputs, formats the target pace through TimeParser, and
 * appends the comparison when any runs exist.
 */
using System.Text.RegularExpressions;
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Managers;

namespace Valsano.ViewModels
{
    public class PaceCalculatorViewModel : Screen
    {
        private string _hours;
        private string _minutes;
        private string _seconds;
        private string _resultText;
        private readonly IValsanoSessionManager _sessionManager;

        public string Hours
        {
            get => _hours;
            set
            {
                _hours = FilterInput(value);
                NotifyOfPropertyChange(() => Hours);
            }
        }

        public string Minutes
        {
            get => _minutes;
            set
            {
                _minutes = FilterInput(value);
                NotifyOfPropertyChange(() => Minutes);
            }
        }

        public string Seconds
        {
            get => _seconds;
            set
            {
                _seconds = FilterInput(value);
                NotifyOfPropertyChange(() => Seconds);
            }
        }

        public string ResultText
        {
            get => _resultText;
            set
            {
                _resultText = value;
                NotifyOfPropertyChange(() => ResultText);
            }
        }

        public PaceCalculatorViewModel(IValsanoSessionManager valsanoSessionManager)
        {
            _sessionManager = valsanoSessionManager;
            DisplayName = "Pace Calculator";

            Hours = "00";
            Minutes = "00";
            Seconds = "00";
        }

        public void Calculate()
        {
            // Because inputs are digit-only, parsing fails only for an empty string or a number
            // too large for int, and either case gives 0.
            int.TryParse(Hours, out var hours);
            int.TryParse(Minutes, out var minutes);
            int.TryParse(Seconds, out var seconds);

            // TimeSpan carries overflowing parts upward: 0 h, 90 min, 0 s becomes 1:30:00.
            var timespan = new TimeSpan(hours, minutes, seconds);
            var formattedResult = TimeParser.CalculateAndFormatPace(timespan, false);
            ResultText = $"You would need to run at a pace of {formattedResult}";

            if (!_sessionManager.SignedInValsanoner.AllValsanos.Any())
            {
                return;
            }

            // First() is taken as the most recent run, which relies on AllValsanos being ordered
            // newest first.
            var targetPace = TimeParser.CalculatePace(timespan, false);
            var lastValsanoPace = TimeParser.CalculatePace(_sessionManager.SignedInValsanoner.AllValsanos.First().Time, false);

            // Paces are compared as seconds, where a smaller value is faster. A target of 300
            // against a last pace of 320 gives -20, so 20 seconds faster is needed. Equal paces
            // take this same branch.
            var differenceInSeconds = targetPace - lastValsanoPace;
            if (differenceInSeconds <= 0)
            {
                ResultText += $". Based on your last valsano, where you averaged {TimeParser.FormatPace(lastValsanoPace)}, you would need to run {TimeParser.FormatPace(Math.Abs(differenceInSeconds))} faster";
            }
            else
            {
                ResultText += $". You ran faster than this at your last valsano, averaging {TimeParser.FormatPace(lastValsanoPace)}";
            }
        }

        private string FilterInput(string value)
        {
            // Every non-digit is stripped, so pasting 1:30 becomes 130 rather than being rejected.
            return Regex.Replace(value, "[^0-9]", string.Empty);
        }
    }
}
