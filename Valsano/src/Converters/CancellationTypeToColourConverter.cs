/*
 * Maps a cancellation type to a text colour: Future is orange, ThisWeek is red, and anything else
 * follows the app theme.
 */
using System.Globalization;
using Valsano.Common;

namespace Valsano.Converters
{
    class CancellationTypeToColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch ((CancellationType)value)
            {
                case CancellationType.Future:
                    return Colors.Orange;
                case CancellationType.ThisWeek:
                    return Colors.Red;
                default:
                    // Any theme other than Light, including Unspecified, gets white; only Light
                    // gets black.
                    if (AppInfo.RequestedTheme != AppTheme.Light)
                    {
                        return Colors.White;
                    }
                    else
                    {
                        return Colors.Black;
                    }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
