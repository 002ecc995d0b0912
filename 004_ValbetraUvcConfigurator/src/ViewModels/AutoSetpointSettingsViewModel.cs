/*
 * Edits the automatic setpoint demand: a relative humidity setpoint and a choice among three
 * preset columns of CO2 and VOC ppm thresholds. SetDepending subscribes to device data, so
 * incoming values enable or disable the humidity control and select the preset they match exactly.
 * GetRtdbData turns the current choices back into the seven raw parameters that GetDependencies
 * names. The last values read from the device are kept in currentSetpointState, so a write with no
 * known preset selected sends them back unchanged.
 */
using System.Collections.Generic;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class AutoSetpointSettingsViewModel : SettingPartViewModel, IRtdbDependent, IRtdbUpdates
    {
        private readonly Table SetpointsTable;
        private readonly RangeSettingViewModel rh;
        private readonly VocSetpointViewModelManager voc;
        /// <summary>
        /// Table.Column is a struct, so assigning a preset here copies it, and the handler's later
        /// writes never alter SetpointsTable.
        /// </summary>
        private Table.Column currentSetpointState;

        public AutoSetpointSettingsViewModel() : 
            base(CitizenId.SettingAutoSetpointDemand, ResetSettingsAvailable.Allowed)
        {
            // From Low through High every threshold falls except VOC Ppm1, which is 600 in each
            // column, so only VOC Ppm2 and Ppm3 tell the VOC parts apart.
            SetpointsTable = new Table
            {
                Low = new Table.Column
                {
                    Co2 = new Table.Part {Ppm1 = 600, Ppm2 = 900, Ppm3 = 1200},
                    Voc = new Table.Part {Ppm1 = 600, Ppm2 = 1300, Ppm3 = 1800}
                },
                Medium = new Table.Column
                {
                    Co2 = new Table.Part {Ppm1 = 550, Ppm2 = 800, Ppm3 = 1000},
                    Voc = new Table.Part {Ppm1 = 600, Ppm2 = 1100, Ppm3 = 1600}
                },
                High = new Table.Column
                {
                    Co2 = new Table.Part {Ppm1 = 500, Ppm2 = 750, Ppm3 = 800},
                    Voc = new Table.Part {Ppm1 = 600, Ppm2 = 900, Ppm3 = 1400}
                },
            };

            // Humidity is limited to 35 through 65 and starts at 45, the same value OnReset
            // restores.
            rh = new RangeSettingViewModel {IsEnabled = true, Minimum = 35, Maximum = 65, Value=45};
            voc = new VocSetpointViewModelManager();

            // Starts as an all-zero column, which matches no preset, until device data or a write
            // fills it.
            currentSetpointState = new Table.Column();
        }

        public RangeSettingViewModel Rh
        {
            get { return rh; }
        }

        public VocSetpointViewModelManager Voc
        {
            get { return voc; }
        }

        public override void OnReset()
        {
            base.OnReset();
            Rh.Value = 45;
            Voc.SetSelected(VocSetPointKind.Medium);
        }

        public void SetDepending(Models.DataManager dataManager)
        {
            UIntRtdbDataHandler rhsp = dataManager.RhSetpoint;
            // The value is set before the control is enabled, so it is enabled with the device's
            // value already in place.
            rhsp.Changed +=()=>
                                    {
                                        // A device value of zero means the humidity setpoint is
                                        // off, and GetRtdbData writes zero back when rh is
                                        // disabled.
                                        if(rhsp.Value == 0)
                                            rh.IsEnabled = false;
                                        else
                                        {
                                            rh.Value = rhsp.Value;
                                            rh.IsEnabled = true;
                                        }
                                    };
            
            
            VocSetpointRtdbDataHandler sp = dataManager.VocSetpoint;
            sp.Changed += () =>
                              {
                                  // Unit ppm values fill the CO2 part and external ones fill the
                                  // VOC part, mirroring the parameters GetRtdbData writes.
                                  currentSetpointState.Co2.Ppm1 = sp.PPM1Unit;
                                  currentSetpointState.Co2.Ppm2 = sp.PPM2Unit;
                                  currentSetpointState.Co2.Ppm3 = sp.PPM3Unit;
                                  currentSetpointState.Voc.Ppm1 = sp.PPM1External;
                                  currentSetpointState.Voc.Ppm2 = sp.PPM2External;
                                  currentSetpointState.Voc.Ppm3 = sp.PPM3External;

                                  // Values that match no preset select kind -1, as GetSetPoint
                                  // returns.
                                  Voc.SetSelected(GetSetPoint(currentSetpointState));
                              };
        }

        /// <summary>
        /// Lists the seven parameters that GetRtdbData writes, in the same order.
        /// </summary>
        public IEnumerable<ParameterNames> GetDependencies()
        {
            return new[]
                       {
                           ParameterNames.USR_RH_SETPOINT_DEMAND,
                           ParameterNames.USR_CO2_PPM_1,
                           ParameterNames.USR_CO2_PPM_2,
                           ParameterNames.USR_CO2_PPM_3,
                           ParameterNames.USR_EXT_PPM_1,
                           ParameterNames.USR_EXT_PPM_2,
                           ParameterNames.USR_EXT_PPM_3
                       };
        }

        #region IRtdbUpdates Members

        public IEnumerable<ParameterRawData> GetRtdbData()
        {
            var d = 0.0;
            // A disabled humidity control is written as 0, and an enabled one is truncated by the
            // int cast, so 45.7 becomes 45.
            if (rh.IsEnabled) d = rh.Value;

            // Replaces the stored state with the chosen preset, or keeps the device's last values
            // when nothing or an unknown kind is selected.
            currentSetpointState = GetTableColumn();

            return new[]
                       {
                           new ParameterRawData(ParameterNames.USR_RH_SETPOINT_DEMAND, RtdbDataConverter.ToRaw((int) d)),
                           new ParameterRawData(ParameterNames.USR_CO2_PPM_1,
                                                RtdbDataConverter.ToRaw(currentSetpointState.Co2.Ppm1)),
                           new ParameterRawData(ParameterNames.USR_CO2_PPM_2,
                                                RtdbDataConverter.ToRaw(currentSetpointState.Co2.Ppm2)),
                           new ParameterRawData(ParameterNames.USR_CO2_PPM_3,
                                                RtdbDataConverter.ToRaw(currentSetpointState.Co2.Ppm3)),
                           new ParameterRawData(ParameterNames.USR_EXT_PPM_1,
                                                RtdbDataConverter.ToRaw(currentSetpointState.Voc.Ppm1)),
                           new ParameterRawData(ParameterNames.USR_EXT_PPM_2,
                                                RtdbDataConverter.ToRaw(currentSetpointState.Voc.Ppm2)),
                           new ParameterRawData(ParameterNames.USR_EXT_PPM_3,
                                                RtdbDataConverter.ToRaw(currentSetpointState.Voc.Ppm3)),
                       };
        }

        #endregion

        private Table.Column GetTableColumn()
        {
            if(voc.Selected == null) return currentSetpointState;
            switch (voc.Selected.Value)
            {
                case VocSetPointKind.Low:
                    return SetpointsTable.Low;
                case VocSetPointKind.Medium:
                    return SetpointsTable.Medium;
                case VocSetPointKind.High:
                    return SetpointsTable.High;
            }
            return currentSetpointState;
        }

        /// <summary>
        /// Requires an exact match on all six values, testing High, then Medium, then Low; a VOC
        /// match with a differing CO2 part falls through. For example, VOC 600/1100/1600 with CO2
        /// 550/800/1000 gives Medium.
        /// </summary>
        private VocSetPointKind GetSetPoint(Table.Column clmn)
        {
            if(clmn.Voc.Ppm1 == SetpointsTable.High.Voc.Ppm1 &&
                clmn.Voc.Ppm2 == SetpointsTable.High.Voc.Ppm2 &&
                clmn.Voc.Ppm3 == SetpointsTable.High.Voc.Ppm3)
            {
                 if(clmn.Co2.Ppm1 == SetpointsTable.High.Co2.Ppm1 &&
                clmn.Co2.Ppm2 == SetpointsTable.High.Co2.Ppm2 &&
                clmn.Co2.Ppm3 == SetpointsTable.High.Co2.Ppm3)
                   return VocSetPointKind.High;
            }

            if(clmn.Voc.Ppm1 == SetpointsTable.Medium.Voc.Ppm1 &&
                clmn.Voc.Ppm2 == SetpointsTable.Medium.Voc.Ppm2 &&
                clmn.Voc.Ppm3 == SetpointsTable.Medium.Voc.Ppm3)
            {
                 if(clmn.Co2.Ppm1 == SetpointsTable.Medium.Co2.Ppm1 &&
                clmn.Co2.Ppm2 == SetpointsTable.Medium.Co2.Ppm2 &&
                clmn.Co2.Ppm3 == SetpointsTable.Medium.Co2.Ppm3)
                    return VocSetPointKind.Medium;
            }

            if(clmn.Voc.Ppm1 == SetpointsTable.Low.Voc.Ppm1 &&
                clmn.Voc.Ppm2 == SetpointsTable.Low.Voc.Ppm2 &&
                clmn.Voc.Ppm3 == SetpointsTable.Low.Voc.Ppm3)
            {
                 if(clmn.Co2.Ppm1 == SetpointsTable.Low.Co2.Ppm1 &&
                clmn.Co2.Ppm2 == SetpointsTable.Low.Co2.Ppm2 &&
                clmn.Co2.Ppm3 == SetpointsTable.Low.Co2.Ppm3)
                    return VocSetPointKind.Low;
            }

            // No preset matched, so an out-of-range kind is returned instead of a default.
            return (VocSetPointKind) (-1);
        }

        /// <summary>
        /// Holds three preset columns, each with a CO2 part and a VOC part of three ppm thresholds.
        /// </summary>
        private struct Table
        {
            public Column Low;
            public Column Medium;
            public Column High;
            public struct Column
            {
                public Part Co2;
                public Part Voc;
            }
            public struct Part
            {
                public uint Ppm1;
                public uint Ppm2;
                public uint Ppm3;
            }
        }
    }
}
