using System;
using System.Globalization;
using System.Windows.Controls;

namespace Valbetra.Uvc.Configurator.Validation
{
	public class DateTimeBoardValidator : ValidationRule
	{

		#region Methods

		// Summary:
		//     When overridden in a derived class, performs validation checks on a value.
		//
		// Parameters:
		//   value:
		//     The value from the binding target to check.
		//
		//   cultureInfo:
		//     The culture to use in this rule.
		//
		// Returns:
		//     A System.Windows.Controls.ValidationResult object.
		public override ValidationResult Validate( object value, CultureInfo cultureInfo )
		{
			if ( value == null ) return new ValidationResult( false, "App error" );
			if ( !( value is DateTime ) )
			{
				return new ValidationResult( false, "App error" );
			}
			var dt = (DateTime)value;
			// Positive when the device clock is behind the PC, negative when ahead; both
			// directions are limited to 300 seconds.
			var sec = (DateTime.Now - dt).TotalSeconds;
			if ( sec > 300 || sec < -300 )//  if DateTimeBoard different by FS more 5 minutes (300 sec)
			{
				return new ValidationResult( false, "Time of the device is different by more than 5 minutes" );
			}
			return new ValidationResult( true, null );
		}
		#endregion
	}
}
