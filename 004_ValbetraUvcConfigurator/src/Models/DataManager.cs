using Valbetra.Uvc.Rtdb;
using P = Valbetra.Uvc.Rtdb.ParameterNames;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// One typed handler over the database rows for each value the screens show. Each handler is
    /// made once and handed out as the same instance, so its subscribers stay attached.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// The database every handler's rows come from; it must be non-null, since the constructor
        /// reads it for every handler.
        /// </summary>
        private readonly RealTimeDataBase rtdb;

        public DataManager(RealTimeDataBase rtdb)
        {
            this.rtdb = rtdb;
            CurrentBLState = new BusinessLogicStateRtdbDataHandler(U(P.CurrentBLState));
            SystemID = new SystemIdRtdbDataHandler(U(P.SystemID));
            Components = new SystemComponentsRtdbDataHandler(U(P.Components));
            FirmwareVer = new UIntRtdbDataHandler(U(P.FirmwareVersion));
            T1 = new FloatRtdbDataHandler(F(P.Termo1));
            T2 = new FloatRtdbDataHandler(F(P.Termo2));
            T3 = new FloatRtdbDataHandler(F(P.Termo3));
            T4 = new FloatRtdbDataHandler(F(P.Termo4));
            T5 = new FloatRtdbDataHandler(F(P.Termo5));
            // BoolRtdbDataHandler wraps an unsigned row, since the database creates only unsigned,
            // signed and float rows and has no boolean row type.
            IsHeatRecovery = new BoolRtdbDataHandler(U(P.IsHeatRecovery));
            CO2Value = new UIntRtdbDataHandler(U(P.CO2Value));
            RHValue = new UIntRtdbDataHandler(U(P.RHValue));
            RamIdxUnitMode = new UIntRtdbDataHandler(U(P.RamIdxUnitMode));
            // FilterValue reads the pollution-level row; FilterRtdbDataHandler turns that row's
            // unsigned data into a PollutionLevels value.
            FilterValue = new FilterRtdbDataHandler(U(P.RamIdxServoflowPollutionLevel));
            FilterRemainingTime = new UIntRtdbDataHandler(U(P.FilterRemainingTime));
            FanSpeed = new UIntRtdbDataHandler(U(P.FanSpeed));
            ActiveComponents = new ActiveComponentsRtdbDataHandler(U(P.ActiveComponents));
            Hac1Components = new ActiveComponentsRtdbDataHandler(U(P.Hac1Components));
            MonitoringAlarms = new MonitoringAlarmRtdbDataHandler(U(P.MonitoringAlarms));
            WeeklyServoIsBad = new UIntRtdbDataHandler(U(P.WeeklyServoIsBad));
            // Multi-row handlers receive rows positionally; here the CO2 average comes before the
            // VOC average, and the order must follow the handler constructor's parameters.
            Co2Voc = new Co2VocRtdbDataHandler(U(P.Co2Average), U(P.VocAverageData));
            RhSetpoint = new UIntRtdbDataHandler(U(P.USR_RH_SETPOINT_DEMAND));
            // Six rows in fixed order: the three USR_CO2_PPM rows, then the three USR_EXT_PPM
            // rows.
            VocSetpoint = new VocSetpointRtdbDataHandler(U(P.USR_CO2_PPM_1), U(P.USR_CO2_PPM_2), U(P.USR_CO2_PPM_3), U(P.USR_EXT_PPM_1), U(P.USR_EXT_PPM_2), U(P.USR_EXT_PPM_3));
            NominalRpmSetmin = new UIntRtdbDataHandler(U(P.NominalRpmSetmin));
            NominalRpmSetMax = new UIntRtdbDataHandler(U(P.NominalRpmSetMax));
            // RefValEx and RefValSupl read the actual exhaust and supply flow rows; property and
            // parameter names differ in several places below, so trace a value by its P name, not
            // the property.
            RefValEx = new UIntRtdbDataHandler(U(P.ActualFlowExhaust));
            RefValSupl = new UIntRtdbDataHandler(U(P.ActualFlowSupply));
            SwitchAB = new SwitchAorBRtdbDataHandler(U(P.HALLeft), U(P.HALRight));
            BypassTmin = new FloatRtdbDataHandler(F(P.BypassTmin));
            BypassTmax = new FloatRtdbDataHandler(F(P.BypassTmax));
            CalibrationFlow = new UIntRtdbDataHandler(U(P.CalibrationFlow));
            WeeklyCalibrationFlowEx = new UIntRtdbDataHandler(U(P.WeeklyCalibrationFlowEx));
            WeeklyCalibrationFlowSupl = new UIntRtdbDataHandler(U(P.WeeklyCalibrationFlowSupl));
            // NominalFlowEx is fed by CalibrationRequest, and SupplyFlowImbalance by
            // CalibrationReferenceSpeed, a signed row, which is why the second goes through I.
            NominalFlowEx = new UIntRtdbDataHandler(U(P.CalibrationRequest));
            SupplyFlowImbalance = new IntRtdbDataHandler(I(P.CalibrationReferenceSpeed));
            PressOut1 = new FloatRtdbDataHandler(F(P.PressOut1));
            PressOut2 = new FloatRtdbDataHandler(F(P.PressOut2));
            SupplyFanCtrl = new UIntRtdbDataHandler(U(P.SupplyFanCtrl));
            ExtractFANCtrl = new UIntRtdbDataHandler(U(P.ExtractFANCtrl));
            InitialCalDone = new BoolRtdbDataHandler(U(P.InitialCalDone));
            WeeklyCanEnable = new BoolRtdbDataHandler(U(P.WeeklyCanEnable));
            // LastActiveAlarm reads PresentAlarm1.
            LastActiveAlarm = new UIntRtdbDataHandler(U(P.PresentAlarm1));
            FireplacePresent = new UIntRtdbDataHandler(U(P.FIREPLACE_PRESENT));
            // Fan step settings come in pairs for steps 0 to 4, one row per suffix; all ten are
            // unsigned and writable in RtdbConstStorage.
            FANStep0SettingWelmetix = new UIntRtdbDataHandler(U(P.FAN_STEP0_SETTING_WELMETIX));
            FANStep0SettingZalbelix = new UIntRtdbDataHandler(U(P.FAN_STEP0_SETTING_ZALBELIX));
            FANStep1SettingWelmetix = new UIntRtdbDataHandler(U(P.FAN_STEP1_SETTING_WELMETIX));
            FANStep1SettingZalbelix = new UIntRtdbDataHandler(U(P.FAN_STEP1_SETTING_ZALBELIX));
            FANStep2SettingWelmetix = new UIntRtdbDataHandler(U(P.FAN_STEP2_SETTING_WELMETIX));
            FANStep2SettingZalbelix = new UIntRtdbDataHandler(U(P.FAN_STEP2_SETTING_ZALBELIX));
            FANStep3SettingWelmetix = new UIntRtdbDataHandler(U(P.FAN_STEP3_SETTING_WELMETIX));
            FANStep3SettingZalbelix = new UIntRtdbDataHandler(U(P.FAN_STEP3_SETTING_ZALBELIX));
            FANStep4SettingWelmetix = new UIntRtdbDataHandler(U(P.FAN_STEP4_SETTING_WELMETIX));
            FANStep4SettingZalbelix = new UIntRtdbDataHandler(U(P.FAN_STEP4_SETTING_ZALBELIX));
            AfterHeaterT2Setpoint = new IntRtdbDataHandler(I(P.AfterHeaterT2Setpoint));
            AfterHeaterT3Setpoint = new IntRtdbDataHandler(I(P.AfterHeaterT3Setpoint));
            AfterHeaterT5Setpoint = new IntRtdbDataHandler(I(P.AfterHeaterT5Setpoint));
            // OutdoorTempLimit reads DefrostNightTempLimit, and the low and high defrost limits
            // read the exhaust low and high temperature limits; all four defrost limits here are
            // float rows.
            OutdoorTempLimit = new FloatRtdbDataHandler(F(P.DefrostNightTempLimit));
            DefrostTempLowLimit = new FloatRtdbDataHandler(F(P.ExhaustLowTempLimit));
            DefrostTempUpLimit = new FloatRtdbDataHandler(F(P.ExhaustHighTempLimit));
            DefrostEffLimit = new FloatRtdbDataHandler(F(P.DefrostEffLimit));
            DefrostMinTimeBefore = new UIntRtdbDataHandler(U(P.DefrostMinTimeBefore));
            DefrostMinTime = new UIntRtdbDataHandler(U(P.DefrostMinTime));
            // BoardName takes eight rows in order, BoardName_1 through BoardName_8.
            BoardName = new StringRtdbDataHandler(U(P.BoardName_1), U(P.BoardName_2), U(P.BoardName_3), U(P.BoardName_4), U(P.BoardName_5), U(P.BoardName_6), U(P.BoardName_7), U(P.BoardName_8));
            // SerialNumber takes the high row before the low row, while MacAddress below takes low
            // before high; each order must match its own handler's constructor parameters.
            SerialNumber = new SystemNumberRtdbDataHandler(U(P.DeviceSerialNumberHi), U(P.DeviceSerialNumberLow));
            BoardDateTime = new UIntRtdbDataHandler(U(P.DateandTime));
            // FilterPeriod is read from FilterCleaning, and CurrentWeekProgram from
            // LoadWeekProgram; both rows are writable.
            FilterPeriod = new UIntRtdbDataHandler(U(P.FilterCleaning));
            CurrentWeekProgram = new UIntRtdbDataHandler(U(P.LoadWeekProgram));
            // IpAddress, SubnetMask and DefaultGateway each come from a single unsigned row,
            // unlike MacAddress, which spans two.
            IpAddress = new UIntRtdbDataHandler(U(P.IpAddress));
            SubnetMask = new UIntRtdbDataHandler(U(P.SubnetMask));
            DefaultGateway = new UIntRtdbDataHandler(U(P.DefaultGateway));
            MacAddress = new MacAddressRtdbDataHandler(U(P.MacAddressLow), U(P.MacAddressHigh));
            // IsDhcp reads the DhcpEnable row.
            IsDhcp = new BoolRtdbDataHandler(U(P.DhcpEnable));
        }

        /// <summary>
        /// The row of a parameter that only passes through, without a handler of its own.
        /// </summary>
        public UIntRtdbRow U(P name)
        {
            // Casts to UIntRtdbRow, so a name the storage typed as Float or SignedDword throws
            // InvalidCastException here.
            return rtdb.GetUInt(name);
        }

        /// <summary>
        /// The same lookup as U for rows created as signed; it is private, so only this class uses
        /// it.
        /// </summary>
        private IntRtdbRow I(P name)
        {
            return rtdb.GetInt(name);
        }

        /// <summary>
        /// Lookup for float rows; the cast throws for any name outside the Floats list of
        /// RtdbConstStorage.
        /// </summary>
        private FloatRtdbRow F(P name)
        {
            return rtdb.GetFloat(name);
        }

        /// <summary>
        /// Null until Init runs, unlike the handlers, which exist from construction.
        /// </summary>
        public IApplicationInformation AppInfo { get; private set; }

        /// <summary>
        /// Replaces AppInfo with a new ApplicationInformation on every call, so a second call drops
        /// the first instance.
        /// </summary>
        public void Init()
        {
            AppInfo = new ApplicationInformation();
        }

        /// <summary>
        /// Set only in the constructor; none of the handler properties below is reassigned
        /// afterwards.
        /// </summary>
        public BusinessLogicStateRtdbDataHandler CurrentBLState { get; private set; }

        public SystemIdRtdbDataHandler SystemID { get; private set; }

        public SystemComponentsRtdbDataHandler Components { get; private set; }

        public UIntRtdbDataHandler FirmwareVer { get; private set; }

        /// <summary>
        /// T1 to T5 are float handlers over Termo1 to Termo5, in the same order.
        /// </summary>
        public FloatRtdbDataHandler T1 { get; private set; }

        public FloatRtdbDataHandler T2 { get; private set; }

        public FloatRtdbDataHandler T3 { get; private set; }

        public FloatRtdbDataHandler T4 { get; private set; }

        public FloatRtdbDataHandler T5 { get; private set; }

        public BoolRtdbDataHandler IsHeatRecovery { get; private set; }

        public UIntRtdbDataHandler CO2Value { get; private set; }

        public UIntRtdbDataHandler RHValue { get; private set; }

        public UIntRtdbDataHandler RamIdxUnitMode { get; private set; }

        public FilterRtdbDataHandler FilterValue { get; private set; }

        public UIntRtdbDataHandler FilterRemainingTime { get; private set; }

        public UIntRtdbDataHandler FanSpeed { get; private set; }

        public ActiveComponentsRtdbDataHandler ActiveComponents { get; private set; }

        public ActiveComponentsRtdbDataHandler Hac1Components { get; private set; }

        public MonitoringAlarmRtdbDataHandler MonitoringAlarms { get; private set; }

        public UIntRtdbDataHandler WeeklyServoIsBad { get; private set; }

        public Co2VocRtdbDataHandler Co2Voc { get; private set; }

        public UIntRtdbDataHandler RhSetpoint { get; private set; }

        public VocSetpointRtdbDataHandler VocSetpoint { get; private set; }

        public UIntRtdbDataHandler NominalRpmSetmin { get; private set; }

        public UIntRtdbDataHandler NominalRpmSetMax { get; private set; }

        public UIntRtdbDataHandler RefValEx { get; private set; }

        public UIntRtdbDataHandler RefValSupl { get; private set; }

        public SwitchAorBRtdbDataHandler SwitchAB { get; private set; }

        public FloatRtdbDataHandler BypassTmin { get; private set; }

        public FloatRtdbDataHandler BypassTmax { get; private set; }

        public UIntRtdbDataHandler CalibrationFlow { get; private set; }

        public UIntRtdbDataHandler WeeklyCalibrationFlowEx { get; private set; }

        public UIntRtdbDataHandler WeeklyCalibrationFlowSupl { get; private set; }

        public UIntRtdbDataHandler NominalFlowEx { get; private set; }

        public IntRtdbDataHandler SupplyFlowImbalance { get; private set; }

        public FloatRtdbDataHandler PressOut1 { get; private set; }

        public FloatRtdbDataHandler PressOut2 { get; private set; }

        public UIntRtdbDataHandler SupplyFanCtrl { get; private set; }

        public UIntRtdbDataHandler ExtractFANCtrl { get; private set; }

        public BoolRtdbDataHandler InitialCalDone { get; private set; }

        public BoolRtdbDataHandler WeeklyCanEnable { get; private set; }

        public UIntRtdbDataHandler LastActiveAlarm { get; private set; }

        public UIntRtdbDataHandler FireplacePresent { get; private set; }

        public UIntRtdbDataHandler FANStep0SettingWelmetix { get; private set; }

        public UIntRtdbDataHandler FANStep0SettingZalbelix { get; private set; }

        public UIntRtdbDataHandler FANStep1SettingWelmetix { get; private set; }

        public UIntRtdbDataHandler FANStep1SettingZalbelix { get; private set; }

        public UIntRtdbDataHandler FANStep2SettingWelmetix { get; private set; }

        public UIntRtdbDataHandler FANStep2SettingZalbelix { get; private set; }

        public UIntRtdbDataHandler FANStep3SettingWelmetix { get; private set; }

        public UIntRtdbDataHandler FANStep3SettingZalbelix { get; private set; }

        public UIntRtdbDataHandler FANStep4SettingWelmetix { get; private set; }

        public UIntRtdbDataHandler FANStep4SettingZalbelix { get; private set; }

        public IntRtdbDataHandler AfterHeaterT2Setpoint { get; private set; }

        public IntRtdbDataHandler AfterHeaterT3Setpoint { get; private set; }

        public IntRtdbDataHandler AfterHeaterT5Setpoint { get; private set; }

        public FloatRtdbDataHandler OutdoorTempLimit { get; private set; }

        public FloatRtdbDataHandler DefrostTempLowLimit { get; private set; }

        public FloatRtdbDataHandler DefrostTempUpLimit { get; private set; }

        public FloatRtdbDataHandler DefrostEffLimit { get; private set; }

        public UIntRtdbDataHandler DefrostMinTimeBefore { get; private set; }

        public UIntRtdbDataHandler DefrostMinTime { get; private set; }

        public StringRtdbDataHandler BoardName { get; private set; }

        public SystemNumberRtdbDataHandler SerialNumber { get; private set; }

        public UIntRtdbDataHandler BoardDateTime { get; private set; }

        public UIntRtdbDataHandler FilterPeriod { get; private set; }

        public UIntRtdbDataHandler CurrentWeekProgram { get; private set; }

        public UIntRtdbDataHandler IpAddress { get; private set; }

        public UIntRtdbDataHandler SubnetMask { get; private set; }

        public UIntRtdbDataHandler DefaultGateway { get; private set; }

        public MacAddressRtdbDataHandler MacAddress { get; private set; }

        public BoolRtdbDataHandler IsDhcp { get; private set; }
    }
}
