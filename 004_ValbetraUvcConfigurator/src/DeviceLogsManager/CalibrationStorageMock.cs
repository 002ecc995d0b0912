/*
 * Stands in for a calibration log storage with fixed data: a header built with 5, four entries
 * stamped with the current time, and a Count of 4. Each property get builds new objects, so the
 * entries' time stamps change on every read of Entries.
 */
using System;
using System.Collections.Generic;
using Valbetra.Uvc.Rtdb.Logs;


namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    public class CalibrationStorageMock : ICalibrationStorage
    {

        #region ILogStorage< CalibrationLogHeader , CalibrationLogEntry > 

        public CalibrationLogHeader Header
        {
            get { return new CalibrationLogHeader(5); }
        }

        public IEnumerable<CalibrationLogEntry> Entries
        {
            get
            {
                return new CalibrationLogEntry[]
                {
                    new CalibrationLogEntry(DateTime.Now, 50, 45,0),
                    new CalibrationLogEntry(DateTime.Now, 60, 15,1),
                    new CalibrationLogEntry(DateTime.Now, 1, 0,0),
                    new CalibrationLogEntry(DateTime.Now, 150, 1452,1),
                };
            }
        }

        public int Count
        {
            get { return 4; }
        }

        #endregion ILogStorage< CalibrationLogHeader , CalibrationLogEntry >

    }
}
