/*
 * Supplies two static label tables for chart axes, each mapping positions 0 to 17 to text, with
 * blank labels at both ends so plotted values never sit on the axis edge.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    using Valbetra.Uvc.Configurator.Properties;

    /// <summary>
    /// Контейнер для настроек графика конфигуратора.
    /// </summary>
    public static class AxisDefine
    {
        /// <summary>
        /// Odd positions read Off and even positions On, giving eight Off/On pairs between 1 and
        /// 16; position 0 and 17 are empty padding.
        /// </summary>
        private static readonly AxisLabels[] DigLabels = new[]
            {
                new AxisLabels(string.Empty, 0),
                new AxisLabels(Resources.Axis_DigLabels_Off, 1),
                new AxisLabels(Resources.Axis_DigLabels_On, 2),
                new AxisLabels(Resources.Axis_DigLabels_Off, 3),
                new AxisLabels(Resources.Axis_DigLabels_On, 4),
                new AxisLabels(Resources.Axis_DigLabels_Off, 5),
                new AxisLabels(Resources.Axis_DigLabels_On, 6),
                new AxisLabels(Resources.Axis_DigLabels_Off, 7),
                new AxisLabels(Resources.Axis_DigLabels_On, 8),
                new AxisLabels(Resources.Axis_DigLabels_Off, 9),
                new AxisLabels(Resources.Axis_DigLabels_On, 10),
                new AxisLabels(Resources.Axis_DigLabels_Off, 11),
                new AxisLabels(Resources.Axis_DigLabels_On, 12),
                new AxisLabels(Resources.Axis_DigLabels_Off, 13),
                new AxisLabels(Resources.Axis_DigLabels_On, 14),
                new AxisLabels(Resources.Axis_DigLabels_Off, 15),
                new AxisLabels(Resources.Axis_DigLabels_On, 16),
                new AxisLabels(string.Empty, 17)
            };

        /// <summary>
        /// Positions 1 to 16 repeat the cycle Ok, Incorrect, Small, Big four times, so position p
        /// gets the label at index (p - 1) mod 4; for example position 6 gives (6 - 1) mod 4 = 1,
        /// Incorrect.
        /// </summary>
        private static readonly AxisLabels[] ErrorLabels = new[]
            {
                new AxisLabels(string.Empty, 0),
                new AxisLabels(Resources.Axis_ErrorLabels_Ok, 1),
                new AxisLabels(Resources.Axis_ErrorLabels_Incorrect, 2),
                new AxisLabels(Resources.Axis_ErrorLabels_Small, 3),
                new AxisLabels(Resources.Axis_ErrorLabels_Big, 4),
                new AxisLabels(Resources.Axis_ErrorLabels_Ok, 5),
                new AxisLabels(Resources.Axis_ErrorLabels_Incorrect, 6),
                new AxisLabels(Resources.Axis_ErrorLabels_Small, 7),
                new AxisLabels(Resources.Axis_ErrorLabels_Big, 8),
                new AxisLabels(Resources.Axis_ErrorLabels_Ok, 9),
                new AxisLabels(Resources.Axis_ErrorLabels_Incorrect, 10),
                new AxisLabels(Resources.Axis_ErrorLabels_Small, 11),
                new AxisLabels(Resources.Axis_ErrorLabels_Big, 12),
                new AxisLabels(Resources.Axis_ErrorLabels_Ok, 13),
                new AxisLabels(Resources.Axis_ErrorLabels_Incorrect, 14),
                new AxisLabels(Resources.Axis_ErrorLabels_Small, 15),
                new AxisLabels(Resources.Axis_ErrorLabels_Big, 16),
                new AxisLabels(string.Empty, 17)
            };

        /// <summary>
        /// Both properties return the shared arrays themselves, so a change made by one caller to
        /// an element is seen by every other user.
        /// </summary>
        public static AxisLabels[] DigitalAxis => DigLabels;

        public static AxisLabels[] ErrorAxis => ErrorLabels;
    }
}
