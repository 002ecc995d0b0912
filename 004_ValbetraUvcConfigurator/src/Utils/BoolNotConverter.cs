/*
 * A one-way WPF value converter that returns the negation of a boolean source value for a bool
 * target.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Data;

namespace Valbetra.Uvc.Configurator.Utils
{
    /// <summary>
    /// Converts a boolean to a boolean by using the opposite of the supplied value.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    [SuppressMessage("Microsoft.Maintainability", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated by XAML")]
    public class BoolNotConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Only the forward direction works, so bindings using this converter must not write back
        /// to the source.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The check is for exactly typeof(bool), so a nullable bool target also throws here.
            if (targetType != typeof(bool))
            {
                throw new InvalidOperationException("The target must be a boolean");
            }
            // A null or non-bool value fails at the unboxing cast instead of being converted.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
