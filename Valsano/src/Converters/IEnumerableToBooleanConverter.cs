/*
 * Gives true when a collection has at least one element; null, or any value that is not an
 * IEnumerable<object>, gives false.
 */
using System.Collections;
using System.Globalization;

namespace Valsano.Converters
{
    public class IEnumerableToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = value as IEnumerable<object>;
            return list != null && list.Any();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
