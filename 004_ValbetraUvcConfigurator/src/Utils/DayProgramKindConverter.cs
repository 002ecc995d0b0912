using System;
using System.Globalization;
using System.Windows.Data;
using Valbetra.Uvc.Configurator.ViewModels;
using Res=Valbetra.Uvc.Configurator.Properties.Resources;

namespace Valbetra.Uvc.Configurator.Utils
{
    public class DayProgramKindConverter : IValueConverter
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
            // The cast throws for null or for any value that is not a DayProgramKind. Each kind
            // maps to a localized column header, covering the seven single days plus the work-day
            // and weekend groups.
            switch ((DayProgramKind) value)
            {
                case DayProgramKind.Sunday:
                    return Res.WeekProgramEditor_SundayColumnHeader;
                case DayProgramKind.Monday:
                    return Res.WeekProgramEditor_MondayColumnHeader;
                case DayProgramKind.Tuesday:
                    return Res.WeekProgramEditor_TuesdayColumnHeader;
                case DayProgramKind.Wednesday:
                    return Res.WeekProgramEditor_WednesdayColumnHeader;
                case DayProgramKind.Thursday:
                    return Res.WeekProgramEditor_ThursdayColumnHeader;
                case DayProgramKind.Friday:
                    return Res.WeekProgramEditor_FridayColumnHeader;
                case DayProgramKind.Saturday:
                    return Res.WeekProgramEditor_SaturdayColumnHeader;
                case DayProgramKind.WorkDay:
                    return Res.WeekProgramEditor_WorkDaysColumnHeader;
                case DayProgramKind.WeekendDay:
                    return Res.WeekProgramEditor_WeekendColumnHeader;
                // Any other numeric value of the enum has no header and throws here instead of
                // falling back to a default text.
                default:
                    throw new ArgumentOutOfRangeException("value");
            }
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
