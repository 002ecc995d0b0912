using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbetra.Uvc.Configurator.Utils
{
    /// <summary>
    /// Used to convert an indifferent control value in a bool using a given parametric threshold.
    /// </summary>
    public class ThresholdValueToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// 
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both value and parameter are turned into text and parsed again. A null throws, and
            // non-numeric text throws FormatException. The value round-trips in the current thread
            // culture; the parameter is XAML text, so "1.5" is read in the invariant culture.
            var number = double.Parse(value.ToString());
            var threshold = double.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
            // The comparison is strict: a value equal to the threshold gives false. Example: value
            // 10 with parameter "10" yields false, while 10.1 yields true.
            return number > threshold;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        /// <exception cref="NotSupportedException">Always</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
