/*
 * Gives true when the string has any non-whitespace character, so null, empty and "  " all give
 * false.
 */
using System.Globalization;

namespace Valsano.Converters
{
    public class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrWhiteSpace((string)value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
