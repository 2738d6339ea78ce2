/*
 * One row of an index challenge, with display colour and difference text.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Valsano.Models
{
    public class IndexChallengeItem
    {
		public string Name { get; set; }
		public int Total { get; set; }
		public int Difference { get; set; }
		public Color BackgroundColour { get; set; }
		/// <summary>
		/// Any coloured background gets black text. A transparent background gets black text under
		/// the light theme and white text otherwise.
		/// </summary>
		public Color TextColour => BackgroundColour != Colors.Transparent ? Colors.Black : Application.Current.RequestedTheme != AppTheme.Light ? Colors.White : Colors.Black;
		/// <summary>
		/// A difference of 3 gives "(-3)". Zero or a negative value gives an empty string.
		/// </summary>
		public string FormattedDifference => Difference <= 0 ? string.Empty : $"(-{Difference})";
	}
}
