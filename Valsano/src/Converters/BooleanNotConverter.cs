/*
 * Inverts a bool for bindings; the value must be a bool, and converting back is not supported.
 */
using System.Globalization;

namespace Valsano.Converters
{
    public class BooleanNotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(bool)value;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
