namespace Valbetra.Uvc.Rtdb.Logs
{
    /// <summary>
    /// Alarm codes. A log entry holds E01 to E15 in the low 4 bits of its status byte; the I-codes
    /// are other names of the same alarms. The codes from NoError on are the monitoring alarms
    /// the alarm bar shows by name.
    /// </summary>
    public enum AlarmId
    {
        None = 0,
        E01_EEprom_Error = 1,
        E02_Maint_Freecooling = 2,
        E03_Sensor_T_Supply = 3,
        E04_Sensor_T_Exterior = 4,
        E05_Sensor_T_Return = 5,
        E06_Sensor_T_Expulsion = 6,
        E07_Sensor_T_AHU = 7,
        E08_Sensor_T_Room1 = 8,
        E09_Unit_Reiniciado = 9,
        E10_Antifreeze = 10,
        E11_Force_On = 11,
        E12_Timeout_CO2 = 12,
        E13_Timeout_RH = 13,
        E14_Timeout_BMS = 14,
        E15_Unit_Restaurado = 15,

        I01_T0_NotRecognizedContr = E01_EEprom_Error,
        I02_T0_NotRecognizedSensor = E02_Maint_Freecooling,
        I03_T0_WrongCalibration = E03_Sensor_T_Supply,
        I04_T0_NTC_Brok_Short = E04_Sensor_T_Exterior,
        I05_T1out_NTC_Brok_Short = E05_Sensor_T_Return,
        I06_T2_NTC_Brok_Short = E06_Sensor_T_Expulsion,
        I07_T3_NTC_Brok_Short = E07_Sensor_T_AHU,
        I08_T4_NTC_Brok_Short = E08_Sensor_T_Room1,
        I09_RH1_Limit_Over = E09_Unit_Reiniciado,
        I10_RH2_Limit_Over = E10_Antifreeze,
        I11_RH3_Limit_Over = E11_Force_On,
        I12_RH4_Limit_Over = E12_Timeout_CO2,
        I13_Analog_IN1_Not_MappedIO = E13_Timeout_RH,
        I14_Analog_IN2_Not_MappedIO = E14_Timeout_BMS,
        I15_CCO2 = E15_Unit_Restaurado,

        NoError = 100,
        ExtractFanError,
        SupplyFanError,
        BypassDamperError,
        T1Error,
        T2Error,
        T3Error,
        T4Error,
        T5Error,
        RhError,
        T1TooSmall,
        T2TooSmall,
        FireT1T2T3T4,
        FireT5,
        VocAlarm
    }
}
