/*
 * Reads one of three device logs (alarms, history, calibration) in the background and reports the
 * parsed result through events. Each Start method claims the single isReading flag and schedules a
 * System.Threading.Timer that fires after 50 ms. Its callback disposes the timer, runs the
 * matching reader with a ProgressMaster whose changes are forwarded as LoadProgress, and clears
 * the flag via Stop. It then parses the reader's buffer and raises the matching log event. Only
 * one read of any kind may run at a time, so a Start while one is running returns Rejected.
 */
using System;
using System.Threading;

using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    internal class LogsManager : ILogsManager
    {
        /// <summary>
        /// Readers are created once and reused for every read of their kind; the parse step takes
        /// whatever their GetOutBuffer returns.
        /// </summary>
        private readonly AlarmsReader alarmsReader;
        private readonly CalibrationReader calibrReader;
        private readonly HistoryReader historyReader;

        /// <summary>
        /// Shared by all three read kinds: true from an accepted Start until the callback calls
        /// Stop, and checked by each Start to reject overlapping reads.
        /// </summary>
        private bool isReading;
        private Timer timer;


        public event AlarmLogReadedEventHandler AlarmLogReaded;

        public event HistoryLogReadedEventHandler HistoryLogReaded;

        public event CalibrationLogReadedEventHandler CalibrationLogReaded;

        public event LoadProgressEventHandler LoadProgress;


        public LogsManager(IDeviceRunner device)
        {
            if (device == null)            
                throw new ArgumentNullException("device");
            this.historyReader = new HistoryReader();
            this.alarmsReader = new AlarmsReader();
            this.calibrReader = new CalibrationReader();
            this.isReading = false;
        }


        public LogReadRequestResult StartReadAlarms()
        {
            if (!this.isReading)
            {
                this.isReading = true;
                // The 50 ms due time starts the read almost at once on a thread-pool thread. The
                // period of 100,000,000 ms (about 27.8 hours) keeps the timer from repeating
                // before the callback disposes it.
                this.timer = new Timer(this.ReadAlarmsFromDevice, null, 50, 100000000);
                return LogReadRequestResult.Accepted;
            }
            return LogReadRequestResult.Rejected;
        }
        public LogReadRequestResult StartReadHistory()
        {
            if (!this.isReading)
            {
                this.isReading = true;
                this.timer = new Timer(this.ReadHistoryFromDevice, null, 50, 100000000);
                return LogReadRequestResult.Accepted;
            }
            return LogReadRequestResult.Rejected;
        }
        public LogReadRequestResult StartReadCalibration()
        {
            if (!this.isReading)
            {
                this.isReading = true;
                this.timer = new Timer(this.ReadCalibrationFromDevice, null, 50, 100000000);
                return LogReadRequestResult.Accepted;
            }
            return LogReadRequestResult.Rejected;
        }

        /// <summary>
        /// Clears the busy flag and the timer reference so the next Start is accepted; the read
        /// callbacks also call it once their device read finishes.
        /// </summary>
        public void Stop()
        {
            this.isReading = false;
            this.timer = null;
        }

        
        private void ReadAlarmsFromDevice(object data)
        {

            #region Read from device.
            // Disposing first stops any further tick of the long-period timer. Stop may already
            // have cleared the field, so it is read once.
            this.timer?.Dispose();
            // If Stop ran before this tick, the device read is skipped, but the parse and the
            // event below still run on the reader's current buffer.
            if (this.isReading)
            {
                var progressMaster = new ProgressMaster();
                // Progress reaches LoadProgress subscribers only for the duration of this read.
                progressMaster.ProgressChanged += this.RaiseLoadProgress;
                this.alarmsReader.ReadDataFromDevice(progressMaster);
                progressMaster.ProgressChanged -= this.RaiseLoadProgress;
                // The flag is released before parsing, so a new Start can be accepted while the
                // event for this read is still being raised.
                this.Stop();
            }
            #endregion

            #region Raise event.
            var parser = new AlarmsParser();
            var storage = parser.ParseData(this.alarmsReader.GetOutBuffer());
            // Raised on the timer's thread-pool thread, so UI handlers must marshal to their
            // dispatcher.
            this.RaiseAlarmLogReaded(new AlarmLogReadedEventArgs(storage));
            #endregion
        }

        private void ReadHistoryFromDevice(object data)
        {
            #region Read from device.
            this.timer?.Dispose();
            if (this.isReading)
            {
                var progressMaster = new ProgressMaster();
                progressMaster.ProgressChanged += this.RaiseLoadProgress;
                this.historyReader.ReadDataFromDevice(progressMaster);
                progressMaster.ProgressChanged -= this.RaiseLoadProgress;
                this.Stop();
            }
            #endregion

            #region Raise event.
            var parser = new HistoryParser();
            var storage = parser.ParseData(this.historyReader.GetOutBuffer());
            this.RaiseHistoryLogReaded(new HistoryLogReadedEventArgs(storage));
            #endregion
        }

        private void ReadCalibrationFromDevice(object data)
        {
            #region Read from device.
            this.timer?.Dispose();
            if (this.isReading)
            {
                var progressMaster = new ProgressMaster();
                progressMaster.ProgressChanged += this.RaiseLoadProgress;
                this.calibrReader.ReadDataFromDevice(progressMaster);
                progressMaster.ProgressChanged -= this.RaiseLoadProgress;
                this.Stop();
            }
            #endregion

            #region Raise event.
            var parser = new CalibrationParser();
            var storage = parser.ParseData(this.calibrReader.GetOutBuffer());
            this.RaiseCalibrationLogReaded(new CalibrationLogReadedEventArgs(storage));
            #endregion
        }



        private void RaiseAlarmLogReaded(AlarmLogReadedEventArgs arg)
        {
            // The delegate is copied first, so a handler removed by another thread between the
            // null check and the call cannot cause a null invocation; the other raise methods use
            // the same pattern.
            AlarmLogReadedEventHandler evnt = this.AlarmLogReaded;
            if (evnt != null)            
                evnt(this, arg);            
        }       
        private void RaiseHistoryLogReaded(HistoryLogReadedEventArgs arg)
        {
            HistoryLogReadedEventHandler evnt = this.HistoryLogReaded;
            if (evnt != null)
                evnt(this, arg);
        } 
        private void RaiseCalibrationLogReaded(CalibrationLogReadedEventArgs arg)
        {
            CalibrationLogReadedEventHandler evnt = this.CalibrationLogReaded;
            if (evnt != null)
                evnt(this, arg);
        }    

        /// <summary>
        /// Receives ProgressMaster's value unchanged and passes it on without a sender.
        /// </summary>
        private void RaiseLoadProgress(int progress)
        {
            LoadProgressEventHandler evnt = this.LoadProgress;
            if (evnt != null)
                evnt(progress);
        }
    }
}
