/*
 * View model for the bypass settings: a Tmin slider (12 to 15, default 13), a Tmax slider (21 to
 * 27, default 21) and an enable flag. SetDepending copies board values into the sliders,
 * GetRtdbData turns the sliders back into parameters to write, and GetDependencies lists the two
 * parameters it watches. The board has no separate enable flag for bypass: a Tmax of 0 means
 * bypass is off, so the flag is derived from Tmax on read and Tmax is written as 0 when the flag
 * is off.
 */
using System;
using System.Collections.Generic;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class BypassSettingsViewModel : SettingPartViewModel, IRtdbDependent, IRtdbUpdates
    {
        /// <summary>
        /// Tmin is enabled from the start, while Tmax waits for the first board value.
        /// </summary>
        private readonly RangeSettingViewModel tmin;

        private readonly RangeSettingViewModel tmax;

        private bool isBpEnabled;

        // two tmax... because bypass tmin = 0 mean disable bypass. Board need any value in tmax...
        // to fix problem- save old tmax value before disable bypass. And when enable set saved.
        private double bypassTmaxOldValueFromBoard = -100; // init value for first time.

        public BypassSettingsViewModel()
            : base(CitizenId.SettingBypass, ResetSettingsAvailable.Allowed)
        {
            isBpEnabled = false;
            tmin = new RangeSettingViewModel()
                           {
                               IsEnabled = true,
                               Minimum = 12.0,
                               Maximum = 15.0,
                               Value = 13.0,
                           };
            tmax = new RangeSettingViewModel()
                           {
                               IsEnabled = false,
                               Minimum = 21,
                               Maximum = 27,
                               Value = 21,
                           };
        }

        public RangeSettingViewModel Tmin {
            get { return tmin; }
        }

        public RangeSettingViewModel Tmax {
            get { return tmax; }
        }

        public void SetDepending(DataManager dataManager)
        {
            // Handlers are attached on each call and update the sliders whenever the board value
            // changes.
            dataManager.BypassTmin.Changed += () =>
                                                  {
                                                      Tmin.Value = dataManager.BypassTmin.Value;
                                                      Tmin.IsEnabled = true;
                                                  };
            dataManager.BypassTmax.Changed += () =>
                                                  {
                                                      // Repeated values within 0.001 are ignored. Example:
                                                      // after 24 arrives, another 24 does nothing, while 0
                                                      // switches the bypass off.
                                                      if (Math.Abs(bypassTmaxOldValueFromBoard - dataManager.BypassTmax.Value) < 0.001) return; // if was not changed...                                                      

                                                      bypassTmaxOldValueFromBoard = dataManager.BypassTmax.Value;
                                                      // A board value of 0 turns the flag off and parks
                                                      // the slider at its minimum of 21, because 0 lies
                                                      // outside the 21 to 27 range. Any other value turns
                                                      // the flag on and is shown as it is.
                                                      if (Math.Abs(dataManager.BypassTmax.Value - 0.0) < 0.001)
                                                      {
                                                          IsBypassEnabled = false;
                                                          Tmax.Value = Tmax.Minimum;
                                                      }
                                                      else
                                                      {
                                                          IsBypassEnabled = true;
                                                          Tmax.Value = dataManager.BypassTmax.Value;
                                                      }
                                                      Tmax.IsEnabled = true;
                                                  };
        }

        public IEnumerable<ParameterNames> GetDependencies()
        {
            // Resetting the sentinel here makes the first Tmax after the dependencies are
            // requested again get applied, even if it matches the last value seen.
            bypassTmaxOldValueFromBoard = -100; // init value for first time.
            return new ParameterNames[]
                       {
                           ParameterNames.BypassTmin,
                           ParameterNames.BypassTmax
                       };
        }

        public IEnumerable<ParameterRawData> GetRtdbData()
        {
            double tmin_ = tmin.Value;
            double tmax_ = tmax.Value;

            // With bypass off, Tmax is sent as 0 whatever the slider shows.
            if (!IsBypassEnabled) tmax_ = 0;
            
            // The Icefalling copies are cast to int, which truncates: Tmin 13.6 and Tmax 24.5 are
            // sent as 13 and 24, and as 0 for Tmax when bypass is off.
            return new[]
                       {
                           new ParameterRawData(
                               ParameterNames.BypassTmin,
                               RtdbDataConverter.ToRaw(tmin_)),
                           
                           new ParameterRawData(
                               ParameterNames.BypassTmax,
                               RtdbDataConverter.ToRaw(tmax_)),
                           
                           new ParameterRawData(
                               ParameterNames.BypassTmin_Icefalling,
                               RtdbDataConverter.ToRaw((int)tmin_)),
                           
                           new ParameterRawData(
                               ParameterNames.BypassTmax_Icefalling,
                               RtdbDataConverter.ToRaw((int)tmax_)),
                       };
        }

        /// <summary>
        /// Get/set value of 'enable bypass' property.
        /// </summary>
        public bool IsBypassEnabled
        {
            get { return isBpEnabled; }
            set
            {
                isBpEnabled = value;
                RaisePropertyChanged("IsBypassEnabled");
            }
        }

        /// <summary>
        /// Reset setting data to default.
        /// </summary>
        public override void OnReset()
        {
            // Defaults (Tmin 13, Tmax 24) apply only while bypass is on; when it is off the
            // sliders keep their values, and Tmax is still sent as 0.
            base.OnReset();

            if (IsBypassEnabled)
            {
                Tmin.IsEnabled = true;
                Tmin.Value = 13.0;
                Tmax.IsEnabled = true;
                Tmax.Value = 24.0;
            }
        }
    }
}
