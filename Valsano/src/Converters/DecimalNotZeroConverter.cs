using System.Globalization;

namespace Valsano.Converters
{
    /// <summary>
    /// True when the bound value reads as a number other than zero (a trailing "%" is allowed);
    /// null, "-" or any other text gives false.
    /// </summary>
    public class DecimalNotZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return false;
                case string text:
                    return decimal.TryParse(text.Trim().TrimEnd('%'), NumberStyles.Number, CultureInfo.InvariantCulture, out var parsed) && parsed != 0;
                case IConvertible convertible:
                    try
                    {
                        return convertible.ToDecimal(CultureInfo.InvariantCulture) != 0;
                    }
                    catch (Exception e) when (e is System.FormatException || e is InvalidCastException || e is OverflowException)
                    {
                        return false;
                    }
                default:
                    return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
