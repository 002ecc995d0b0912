namespace Valbetra.Uvc.Configurator.Policy
{
    /// <summary>
    /// Глобальный идентификатор режима.
    /// </summary>
    public enum CitizenId
    {
        /// <summary>
        /// Identifies each tab, setting, trend channel and function that the policy can lock or
        /// unlock per role.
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

        TrandRamIdxT0,

        TrandRamIdxT1,

        TrandRamIdxT2,

        TrandRamIdxT3,

        TrandRamIdxT4,

        TrandHALTI1,

        TrandHALTI2,

        TrandHALTI3,

        TrandHALTI4,

        TrandHALPressIN1,

        TrandHALPressIN2,

        TrandHALTaho1,

        TrandHALTaho2,

        TrandTemperature1Err,

        TrandTemperature2Err,

        TrandTemperature3Err,

        TrandTemperature4Err,

        TrandHALFAN_Pow,

        TrandHALByp_F,

        TrandHALByp_R,

        TrandHALNTC_Enable,

        TrandHALDI1,

        TrandHALDI2,

        TrandHALLeft,

        TrandHALRight,

        TrandRamIdxRh3Corrected,

        TrandRomIdxRhSetPoint,

        TrandVOC,

        TrandHACCO2Val,

        AlarmEraseFunction,

        EditSerialNumberFunction,

        ResetDateTimeExpFunction,
    }
}
