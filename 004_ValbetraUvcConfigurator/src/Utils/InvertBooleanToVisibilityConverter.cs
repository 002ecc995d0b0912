/*
 * Maps a boolean to WPF Visibility in reverse: true becomes Collapsed, while false or any
 * non-boolean value becomes Visible. ConvertBack maps Visible to false and anything else,
 * including non-Visibility input, to true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Valbetra.Uvc.Configurator.Utils
{
	[Localizability( LocalizationCategory.NeverLocalize )]
	public sealed class InvertBooleanToVisibilityConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert( object value, Type targetType, object parameter, CultureInfo culture )
		{
			bool isCollapsed = false;
			if ( value is bool )
			{
				isCollapsed = (bool)value;
			}
			return !isCollapsed ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack( object value, Type targetType, object parameter, CultureInfo culture )
		{
			if ( value is Visibility )
			{
				// Hidden counts the same as Collapsed here and gives true.
				return !( (Visibility)value == Visibility.Visible );
			}
			return true;
		}

		#endregion
	}
}
