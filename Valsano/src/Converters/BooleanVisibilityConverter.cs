using System.Globalization;

namespace Valsano.Converters
{
    /// <summary>
    /// Visible when the bound flag equals the converter parameter ("True" or "False"); with no
    /// parameter, visible when the flag is true.
    /// </summary>
    public class BooleanVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var flag = value is bool b && b;
            var visibleWhen = parameter == null || !bool.TryParse(parameter.ToString(), out var p) || p;
            return flag == visibleWhen;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
