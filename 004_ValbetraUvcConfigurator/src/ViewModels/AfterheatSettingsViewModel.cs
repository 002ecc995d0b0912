/*
 * Edits the after-heater setpoints for supply air, extract air and room temperature as three range
 * settings. SetDepending subscribes to the matching data manager values so that incoming readings
 * update the settings. GetRtdbData turns the settings back into raw data for the same three
 * parameters that GetDependencies lists. In both directions a value of 0 means the setpoint is
 * switched off: the setting is disabled on read and written as 0 on write.
 */
using System;
using System.Collections.Generic;

using Valbetra.Uvc.Rtdb;
using GalaSoft.MvvmLight.Command;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class AfterheatSettingsViewModel : SettingPartViewModel, IRtdbDependent, IRtdbUpdates
    {
        private readonly RangeSettingViewModel supplyAirTemp;
        private readonly RangeSettingViewModel extractAirTemp;
        private readonly RangeSettingViewModel roomTemp;

        public AfterheatSettingsViewModel()
            : base(CitizenId.SettingAfterheat, ResetSettingsAvailable.Allowed)
        {
            // These are the starting values before any reading arrives; Minimum and Maximum bound
            // what each range setting allows.
            supplyAirTemp = new RangeSettingViewModel {Minimum = 10, Maximum = 35, Value = 15};
            extractAirTemp = new RangeSettingViewModel {Minimum = 15, Maximum = 30, Value = 20};
            roomTemp = new RangeSettingViewModel {Minimum = 15, Maximum = 30, Value = 25};
        }

        public RangeSettingViewModel SupplyAirTemp
        {
            get { return supplyAirTemp; }
        }

        public RangeSettingViewModel ExtractAirTemp
        {
            get { return extractAirTemp; }
        }

        public RangeSettingViewModel RoomTemp
        {
            get { return roomTemp; }
        }

        public override void OnReset()
        {
            base.OnReset();
            // Reset leaves only the supply air setpoint active, at 18, with extract air and room
            // temperature disabled. A following GetRtdbData therefore writes 18, 0 and 0.
            SupplyAirTemp.Value = 18;
            SupplyAirTemp.IsEnabled =true;
            ExtractAirTemp.IsEnabled = false;
            RoomTemp.IsEnabled = false;
        }

        public void SetDepending(DataManager dataManager)
        {
            var t2 = dataManager.AfterHeaterT2Setpoint;
            // Each handler reads the captured value when it fires. Zero disables the setting and
            // keeps its last value; any other value enables the setting and copies the value in.
            t2.Changed += () =>
                              {
                                  if (t2.Value == 0)
                                      SupplyAirTemp.IsEnabled = false;
                                  else
                                  {
                                      SupplyAirTemp.IsEnabled = true;
                                      SupplyAirTemp.Value = t2.Value;
                                  }
                              };
            var t3 = dataManager.AfterHeaterT3Setpoint;
            t3.Changed += () =>
                              {
                                  if (t3.Value == 0)
                                      ExtractAirTemp.IsEnabled = false;
                                  else
                                  {
                                      ExtractAirTemp.IsEnabled = true;
                                      ExtractAirTemp.Value = t3.Value;
                                  }
                              };
            var t5 = dataManager.AfterHeaterT5Setpoint;
            t5.Changed += () =>
                              {
                                  if (t5.Value == 0)
                                      RoomTemp.IsEnabled = false;
                                  else
                                  {
                                      RoomTemp.IsEnabled = true;
                                      RoomTemp.Value = t5.Value;
                                  }
                              };
        }

        public IEnumerable<ParameterNames> GetDependencies()
        {
            return new[]
                       {
                           ParameterNames.AfterHeaterT2Setpoint, ParameterNames.AfterHeaterT3Setpoint,
                           ParameterNames.AfterHeaterT5Setpoint
                       };
        }

        /// <summary>
        /// Disabled settings are sent as 0, and enabled ones are rounded to a whole number first.
        /// Math.Round rounds halves to even, so 21.6 becomes 22 but 20.5 becomes 20.
        /// </summary>
        public IEnumerable<ParameterRawData> GetRtdbData()
        {
            var t2 = 0;
            if (supplyAirTemp.IsEnabled)
                t2 = (int)Math.Round(supplyAirTemp.Value);
            var t3 = 0;
            if (extractAirTemp.IsEnabled)
                t3 = (int)Math.Round(extractAirTemp.Value);
            var t5 = 0;
            if (roomTemp.IsEnabled)
                t5 = (int)Math.Round(roomTemp.Value);

            return new[]
                       {
                           new ParameterRawData(ParameterNames.AfterHeaterT2Setpoint, RtdbDataConverter.ToRaw(t2)),
                           new ParameterRawData(ParameterNames.AfterHeaterT3Setpoint, RtdbDataConverter.ToRaw(t3)),
                           new ParameterRawData(ParameterNames.AfterHeaterT5Setpoint, RtdbDataConverter.ToRaw(t5))
                       };
        }
    }
}
