using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using C1.WPF.C1Chart;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// 轴值至标记值转换器
    /// </summary>
    public abstract class AxisValueToLabelConverter : IValueConverter
    {
        /// <summary>
        /// 获取标记集
        /// </summary>
        /// <returns>标记集</returns>
        protected abstract AxisLabels[] GetLabels();

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        [System.ComponentModel.Localizable(false)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is shown as a literal text label instead of throwing on the cast below.
            if (value == null) return "null value";
            // The unboxing cast requires a boxed double; any other numeric type throws
            // InvalidCastException.
            double val = (double)value;
            // Matches within 0.1 of a label position, e.g. 1.05 finds a label at 1.0 but 1.1 does
            // not; the first match in array order wins.
            var label = GetLabels().FirstOrDefault(a => Math.Abs(a.Second - val) < 0.1);
            if (label != null) return label.First;
            return "not found";
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Labels are display-only and cannot be mapped back to axis values.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 数字量轴值至标记值转换器
    /// </summary>
    public class DigitAxisValueToLabelConverter : AxisValueToLabelConverter
    {
        /// <summary>
        /// 获取标记集
        /// </summary>
        /// <returns>标记集</returns>
        protected override AxisLabels[] GetLabels()
        {
            return AxisDefine.DigitalAxis;
        }
    }
}
