/*
 * Rejects null or text that does not parse as a float; any number that parses is valid, whatever
 * its range.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace EltaNia.Views
{
    public class VersionValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "Version of firmware cannot be empty.");
            }
            float currentVersion = 0;
            // Parses with the current culture, so the accepted decimal separator depends on the
            // system settings.
            if (!(float.TryParse(value.ToString(), out currentVersion)))
            {
                return new ValidationResult(false, "Enter Version of firmware like X.XX or X.XXX");
            }
            return ValidationResult.ValidResult;
        }
    }
}
