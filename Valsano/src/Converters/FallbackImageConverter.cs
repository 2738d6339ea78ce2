using System.Globalization;

namespace Valsano.Converters
{
    /// <summary>
    /// Shows the bound image (file name or address); when it is empty, shows the image named by the
    /// converter parameter instead.
    /// </summary>
    public class FallbackImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var source = value as string;
            if (string.IsNullOrWhiteSpace(source))
                source = parameter as string;

            return string.IsNullOrWhiteSpace(source) ? null : (ImageSource)source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
