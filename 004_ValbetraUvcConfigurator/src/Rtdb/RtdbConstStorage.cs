using System;
using System.Collections.Generic;
using System.Linq;
using Valbetra.Uvc.Rtdb.Config;

namespace Valbetra.Uvc.Rtdb
{
    /// <summary>
    /// The fixed layout of the board's real-time database: type and access of every parameter,
    /// and the generation id the board reports in RtdbGenerateVersion when it has this layout.
    /// </summary>
    public class RtdbConstStorage
    {
        /// <summary>
        /// A const, so its value is compiled into calling assemblies; DbGenerationId returns the
        /// same number through an instance property.
        /// </summary>
        public const long GenerationId = 1;

        /// <summary>
        /// Parameters stored as floats, each becoming a FloatRtdbRow. If a name were also in
        /// SignedDwords, Float would win, since the constructor tests this list first.
        /// </summary>
        private static readonly ParameterNames[] Floats =
        {
            ParameterNames.Termo1, ParameterNames.Termo2, ParameterNames.Termo3, ParameterNames.Termo4,
            ParameterNames.Termo5, ParameterNames.BypassTmin, ParameterNames.BypassTmax,
            ParameterNames.DefrostNightTempLimit, ParameterNames.ExhaustLowTempLimit, ParameterNames.ExhaustHighTempLimit,
            ParameterNames.DefrostEffLimit,
            ParameterNames.PressOut1, ParameterNames.PressOut2, ParameterNames.Temp_TA, ParameterNames.Temp_TB,
            ParameterNames.Temp_TC_TO, ParameterNames.Temp_TD_TI, ParameterNames.Temp_TE_TOANogreb,
            ParameterNames.Alarm_StatusD9, ParameterNames.Alarm_StatusD10, ParameterNames.Alarm_StatusD11,
            ParameterNames.Alarm_StatusD12, ParameterNames.Alarm_StatusD13, ParameterNames.Alarm_StatusD14,
            ParameterNames.Alarm_StatusD15, ParameterNames.Alarm_StatusD16
        };

        /// <summary>
        /// Signed parameters; these become IntRtdbRow and must be read through GetInt.
        /// </summary>
        private static readonly ParameterNames[] SignedDwords =
        {
            ParameterNames.AfterHeaterT2Setpoint, ParameterNames.AfterHeaterT3Setpoint,
            ParameterNames.AfterHeaterT5Setpoint, ParameterNames.CalibrationReferenceSpeed,
            ParameterNames.BypassTmin_Icefalling, ParameterNames.BypassTmax_Icefalling
        };

        /// <summary>
        /// Parameters that may be written; every other name is ReadOnly. Type and access are
        /// independent, so a name can be a writable float, like BypassTmin, or a writable signed
        /// value, like AfterHeaterT2Setpoint.
        /// </summary>
        private static readonly ParameterNames[] Writable =
        {
            ParameterNames.AfterHeaterT2Setpoint, ParameterNames.AfterHeaterT3Setpoint,
            ParameterNames.AfterHeaterT5Setpoint, ParameterNames.BlockedFilter, ParameterNames.BypassTmax,
            ParameterNames.BypassTmax_Icefalling, ParameterNames.BypassTmin, ParameterNames.BypassTmin_Icefalling,
            ParameterNames.CalibrationReferenceSpeed, ParameterNames.CalibrationRequest,
            ParameterNames.DateandTimeCommunication, ParameterNames.DayProgram_Monday_0,
            ParameterNames.DayProgram_Monday_1, ParameterNames.DayProgram_Monday_2,
            ParameterNames.DayProgram_Tuesday_0, ParameterNames.DayProgram_Tuesday_1,
            ParameterNames.DayProgram_Tuesday_2, ParameterNames.DayProgram_Wednesday_0,
            ParameterNames.DayProgram_Wednesday_1, ParameterNames.DayProgram_Wednesday_2,
            ParameterNames.DayProgram_Thursday_0, ParameterNames.DayProgram_Thursday_1,
            ParameterNames.DayProgram_Thursday_2, ParameterNames.DayProgram_Friday_0,
            ParameterNames.DayProgram_Friday_1, ParameterNames.DayProgram_Friday_2,
            ParameterNames.DayProgram_Saturday_0, ParameterNames.DayProgram_Saturday_1,
            ParameterNames.DayProgram_Saturday_2, ParameterNames.DayProgram_Sunday_0,
            ParameterNames.DayProgram_Sunday_1, ParameterNames.DayProgram_Sunday_2, ParameterNames.DefrostEffLimit,
            ParameterNames.DefrostMinTime, ParameterNames.DefrostMinTimeBefore, ParameterNames.DefrostNightTempLimit,
            ParameterNames.DisableSpeedCommunicationHasFinished, ParameterNames.EraseFailureLog,
            ParameterNames.ExhaustHighTempLimit, ParameterNames.ExhaustLowTempLimit,
            ParameterNames.FAN_STEP0_SETTING_WELMETIX, ParameterNames.FAN_STEP0_SETTING_ZALBELIX,
            ParameterNames.FAN_STEP1_SETTING_WELMETIX, ParameterNames.FAN_STEP1_SETTING_ZALBELIX,
            ParameterNames.FAN_STEP2_SETTING_WELMETIX, ParameterNames.FAN_STEP2_SETTING_ZALBELIX,
            ParameterNames.FAN_STEP3_SETTING_WELMETIX, ParameterNames.FAN_STEP3_SETTING_ZALBELIX,
            ParameterNames.FAN_STEP4_SETTING_WELMETIX, ParameterNames.FAN_STEP4_SETTING_ZALBELIX,
            ParameterNames.FIREPLACE_PRESENT, ParameterNames.FilterCleaning, ParameterNames.FilterReset,
            ParameterNames.FlowSensingFormat, ParameterNames.FlowSettingFormat, ParameterNames.HmiOverrideModeRequest,
            ParameterNames.IdentificationBlinkDigits, ParameterNames.IdentificationBlinkDurations,
            ParameterNames.IdentificationBlinkEnable, ParameterNames.IdentificationBlinkState,
            ParameterNames.LastAcknowledgedAlarm, ParameterNames.LoadWeekProgram,
            ParameterNames.ManualSpeedSetpointExhaust, ParameterNames.ManualSpeedSetpointSupply,
            ParameterNames.RamFlowSensingFormat, ParameterNames.RamFlowSettingFormat, ParameterNames.RamSystemType,
            ParameterNames.RamTempUnitType, ParameterNames.SensorType, ParameterNames.SystemBlock,
            ParameterNames.SystemType, ParameterNames.TempUnitType, ParameterNames.USR_CO2_PPM_1,
            ParameterNames.USR_CO2_PPM_2, ParameterNames.USR_CO2_PPM_3, ParameterNames.USR_EXT_PPM_1,
            ParameterNames.USR_EXT_PPM_2, ParameterNames.USR_EXT_PPM_3, ParameterNames.USR_RH_SETPOINT_DEMAND,
            ParameterNames.WriteLogAcknowledge, ParameterNames.S_MODBUS_SLAVE_PROTOCOL_SEL,
            ParameterNames.S_HOME_MODBUS_TCP_PROTOCOL_SEL, ParameterNames.IpAddress, ParameterNames.SubnetMask,
            ParameterNames.DefaultGateway, ParameterNames.MacAddressLow, ParameterNames.MacAddressHigh,
            ParameterNames.DhcpEnable
        };

        /// <summary>
        /// Filled in the constructor and not changed afterwards, with one entry for every
        /// ParameterNames member.
        /// </summary>
        private readonly Dictionary<ParameterNames, IRtdbConfigEntry> entries;

        public RtdbConstStorage()
        {
            // Enum.GetValues covers every member, so a name added to the enum gets an entry as
            // Dword and ReadOnly unless it is added to a list. For example, Termo1 is only in
            // Floats, giving Float and ReadOnly; BypassTmin is in Floats and Writable, giving
            // Float and ReadWrite; CalibrationRequest is in neither type list but is in Writable,
            // giving Dword and ReadWrite. Two members sharing one numeric value would make
            // ToDictionary throw.
            entries = ((ParameterNames[]) Enum.GetValues(typeof(ParameterNames))).ToDictionary(p => p, p =>
                (IRtdbConfigEntry) new RtdbConfigEntry(p,
                    Floats.Contains(p) ? ParameterTypes.Float : SignedDwords.Contains(p) ? ParameterTypes.SignedDword : ParameterTypes.Dword,
                    Writable.Contains(p) ? ParameterAccess.ReadWrite : ParameterAccess.ReadOnly));
        }

        /// <summary>
        /// Returns the same value as GenerationId, as an instance property.
        /// </summary>
        public long DbGenerationId
        {
            get { return GenerationId; }
        }

        /// <summary>
        /// Returns the dictionary's value collection, one entry per enum member; Dictionary does
        /// not guarantee that its order follows the enum.
        /// </summary>
        public IEnumerable<IRtdbConfigEntry> GetStorage()
        {
            return entries.Values;
        }

        public IRtdbConfigEntry GetEntry(ParameterNames name)
        {
            // Throws KeyNotFoundException only for a value outside the enum's defined members,
            // such as an arbitrary integer cast to ParameterNames.
            return entries[name];
        }
    }
}
