using System;
using System.Globalization;
using System.Windows.Data;

namespace Valbetra.Uvc.Configurator.Utils
{
    /// <summary>
    /// Convert always returns null whatever the input, so a binding target using it receives null.
    /// ConvertBack always throws, which makes the converter one-way.
    /// </summary>
    public sealed class WeekProgramHourStateConverter : IValueConverter
    {
        ///<summary>
        /// Converts a value. 
        ///</summary>
        ///<returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///</returns>
        ///
        ///<param name="value">The value produced by the binding source.</param>
        ///<param name="targetType">The type of the binding target property.</param>
        ///<param name="parameter">The converter parameter to use.</param>
        ///<param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        ///<summary>
        /// Converts a value. 
        ///</summary>
        ///<returns>
        /// A converted value. If the method returns null, the valid null value is used.
        ///</returns>
        ///
        ///<param name="value">The value that is produced by the binding target.</param>
        ///<param name="targetType">The type to convert to.</param>
        ///<param name="parameter">The converter parameter to use.</param>
        ///<param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
