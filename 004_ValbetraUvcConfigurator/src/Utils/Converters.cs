/*
 * WPF binding converters. One turns a DateTime into text, either with a composite format passed as
 * the binding parameter or with a fixed day-first layout. The other reports whether a
 * MonitoringAlarms value contains every bit of a second MonitoringAlarms value. Both work one way
 * only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.ViewModels;

namespace Valbetra.Uvc.Configurator.Utils
{
	/// <summary>Represents class which convert object(DateTime) to string that contain it.</summary>
	[ValueConversion(typeof(DateTime), typeof(string))]
	public class DateTimeToStringConverter : IValueConverter
	{
		#region Members
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string formatParam = parameter as string;
			if (!string.IsNullOrEmpty(formatParam))
			{
				// With a parameter such as "{0:HH:mm}", the value is placed into that format using
				// the binding culture, so here it need not be a DateTime.
				return string.Format(culture, formatParam, value);
			}
			else
			{
				// Without a parameter the value must be a DateTime or the cast throws; output is
				// day.month.year and 24-hour time, with two-digit fields.
				DateTime date = (DateTime)value;

				return date.ToString("dd.MM.yyyy HH:mm:ss");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}

		#endregion
		#endregion
	}

	public class MonitoringAlarmToBoolConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values != null && values.Length == 2)
			{
				// An unset or wrong-typed first binding yields false instead of an exception.
				if (!(values[0] is MonitoringAlarms)) return false;

				var v = (MonitoringAlarms)values[0];
				var p = (MonitoringAlarms)values[1];

				// True only if every bit of p is set in v: for v = 0b0110, p = 0b0100 gives true
				// and p = 0b1001 gives false; a p of zero always gives true.
				return (v & p) == p;
			}
			else return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException("It isn't need.");
		}

		#endregion
	}
}
