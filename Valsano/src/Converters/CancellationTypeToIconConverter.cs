using Valsano.Common;
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace Valsano.Converters
{
    public class CancellationTypeToIconConverter : IValueConverter
    {
        /// <summary>
        /// The value must be a CancellationType, since a null or other type makes the cast throw.
        /// Every type except ThisWeek gets the orange icon.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cancellationType = (CancellationType)value;

            return cancellationType != CancellationType.ThisWeek ? "orange_alert.png" : "red_alert.png";
        }

        /// <summary>
        /// Icons are display only, so the binding must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
