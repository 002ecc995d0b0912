/*
 * Holds view data for calibration: an immutable flow/pressure pair and a read-only entry
 * describing one calibration run. The entry turns its state and result enums into localized
 * display text once, in the constructor. After that only Flow can change, and it notifies bindings
 * when it does.
 */
using System;
using System.ComponentModel;
using GalaSoft.MvvmLight;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// An immutable value type; the default instance has both flow and pressure at 0.
    /// </summary>
    public struct FlowPressurePair
    {
        private readonly double flow;
        private readonly double pressure;

        public FlowPressurePair(double flow, double pressure)
        {
            this.flow = flow;
            this.pressure = pressure;
        }

        public double Flow
        {
            get { return flow ; }
        }

        public double Pressure
        {
            get { return pressure ; }
        }
    }

    public sealed class CalibrationEntryViewModel : ViewModelBase
    {
        private readonly DateTime timeStamp;
        private readonly string state;
        private readonly string calResult;
        private readonly int prmEx;
        private readonly int prmSup;
        private uint flow;

        /// <summary>
        /// Flow starts at 0 and is set later through the Flow property. The two enums are resolved
        /// to text here and never read again.
        /// </summary>
        public CalibrationEntryViewModel(DateTime timeStamp, CalibrationState calibrationState, CalibrationResult calibrationResult, int prmEx, int prmSup)
        {
            this.timeStamp = timeStamp;
            this.prmEx = prmEx;
            this.prmSup = prmSup;
            flow = 0;

            // Any result other than Ok or Fail, including undefined enum values, shows the unknown
            // result text.
            switch (calibrationResult)
            {
                case CalibrationResult.Ok:
                    calResult = Properties.Resources.ServoflowCalibration_CalibrationResultOk;
                    break;
                case CalibrationResult.Fail:
                    calResult = Properties.Resources.ServoflowCalibration_CalibrationResultFail;
                    break;
                default:
                    calResult = Properties.Resources.ServoflowCalibration_CalibrationResultUnknown;
                    break;
            }
            // Likewise, any state other than Initial or Weekly shows the unknown state text.
            switch (calibrationState)
            {
                case CalibrationState.Initial:
                    state = Properties.Resources.ServoflowCalibration_CalibrationStateInitial;
                    break;
                case CalibrationState.Weekly:
                    state = Properties.Resources.ServoflowCalibration_CalibrationStateWeekly;
                    break;
                default:
                    state = Properties.Resources.ServoflowCalibration_CalibrationStateUnknown;
                    break;
            }
        }

        public DateTime TimeStamp
        {
            get
            {
                return timeStamp;
            }
        }

        public string State
        {
            get
            {
                return state;
            }
        }

        public string Result
        {
            get
            {
                return calResult;
            }
        }


        public int PrmExhaust
        {
            get
            {
                return prmEx;
            }
        }
        public int PrmSupply
        {
            get
            {
                return prmSup;
            }
        }


        [Localizable(false)]
        public uint Flow
        {
            get
            {
                return flow;
            }
            set
            {
                flow = value;
                // The string must match the property name exactly, or bound views will not
                // refresh. The notice is raised even when the value has not changed.
                RaisePropertyChanged("Flow");
            }
        }
    }
}
