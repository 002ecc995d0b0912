/*
 * Identifiers that each ICitizen reports through its Id. Values follow declaration order: tabs
 * first, then settings, then trends, then functions, 55 members in all. Inserting or reordering a
 * member shifts every value after it.
 */
namespace Valbetra.Uvc.Configurator.Policy
{
    /// <summary>
    /// Глобальный идентификатор режима.
    /// </summary>
    public enum CitizenId
    {
        /// <summary>
        /// Tab identifiers take values 0 to 8.
        /// </summary>
        TabMain,

        TabDataBase,

        TabDemand,

        TabAlarm,

        TabPlot,

        TabCalibration,

        TabSettings,

        TabSoftware,

        TabAbout,

        /// <summary>
        /// Settings identifiers take values 9 to 22.
        /// </summary>
        SettingWeekProg11,

        SettingFilter,

        SettingDateTime,

        SettingAfterheat,

        SettingTcpIp,

        SettingUnitType,

        SettingUnitSettings,

        SettingHouse,

        SettingBypass,

        SettingAutoSetpointDemand,

        SettingExternalOverride,

        SettingFanSteps,

        SettingDefrost,

        SettingPreheat,

        /// <summary>
        /// Trend identifiers take values 23 to 51.
        /// </summary>
        TrendRamIdxT0,

        TrendRamIdxT1,

        TrendRamIdxT2,

        TrendRamIdxT3,

        TrendRamIdxT4,

        TrendHALTI1,

        TrendHALTI2,

        TrendHALTI3,

        TrendHALTI4,

        TrendHALPressIN1,

        TrendHALPressIN2,

        TrendHALTaho1,

        TrendHALTaho2,

        TrendTemperature1Err,

        TrendTemperature2Err,

        TrendTemperature3Err,

        TrendTemperature4Err,

        TrendHALFAN_Pow,

        TrendHALByp_F,

        TrendHALByp_R,

        TrendHALNTC_Enable,

        TrendHALDI1,

        TrendHALDI2,

        TrendHALLeft,

        TrendHALRight,

        TrendRamIdxRh3Corrected,

        TrendRomIdxRhSetPoint,

        TrendVOC,

        TrendHACCO2Val,

        /// <summary>
        /// Function identifiers take values 52 to 54.
        /// </summary>
        AlarmEraseFunction,

        EditSerialNumberFunction,

        ResetDateTimeExpFunction,
    }
}
