/*
 * A fixed, in-memory alarm log that implements IAlarmStorage without any device. Fifteen static
 * entries are built once, when the type is first used, and every instance serves that same array.
 * Count and Header are derived from the array's length, and Entries returns the array directly, so
 * all three always agree. The class holds no per-instance state, which is why the empty
 * constructor does nothing.
 */
using Valbetra.Uvc.Rtdb.Logs;
using System;
using System.Collections.Generic;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    public class AlarmStorageMock : IAlarmStorage
    {
        /// <summary>
        /// This is captured once at type initialization, so entry times are offsets from when the
        /// class was first touched, not from each read.
        /// </summary>
        private static readonly DateTime TimeStamp = DateTime.Now;

        /// <summary>
        /// Entries are spaced five minutes apart going back from TimeStamp, except the last, which
        /// steps ten: TimeSpan(0,1,20,0) is 80 minutes back, against 70 for the one before. Only
        /// the first two pass true as the third argument.
        /// </summary>
        private static readonly AlarmLogEntry[] Alarms = {
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,5,0), AlarmId.I01_T0_NotRecognizedContr    ,true),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,10,0), AlarmId.I02_T0_NotRecognizedSensor  ,true),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,15,0), AlarmId.I03_T0_WrongCalibration    ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,20,0), AlarmId.I04_T0_NTC_Brok_Short      ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,25,0), AlarmId.I05_T1out_NTC_Brok_Short   ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,30,0), AlarmId.I06_T2_NTC_Brok_Short      ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,35,0), AlarmId.I07_T3_NTC_Brok_Short      ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,40,0), AlarmId.I08_T4_NTC_Brok_Short      ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,45,0), AlarmId.I09_RH1_Limit_Over         ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,50,0), AlarmId.I10_RH2_Limit_Over         ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,0,55,0), AlarmId.I11_RH3_Limit_Over         ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,1,0,0), AlarmId.I12_RH4_Limit_Over          ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,1,5,0), AlarmId.I13_Analog_IN1_Not_MappedIO ,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,1,10,0), AlarmId.I14_Analog_IN2_Not_MappedIO,false),
            new AlarmLogEntry(TimeStamp - new TimeSpan(0,1,20,0), AlarmId.I15_CCO2                   ,false),
        };

        public AlarmLogHeader Header
        {
            // A new header is built on each read, and with this array Count is 15.
            get { return new AlarmLogHeader(1, Count); }
        }

        public IEnumerable<AlarmLogEntry> Entries
        {
            // This returns the shared static array itself, not a copy.
            get { return Alarms; }
        }

        public int Count
        {
            get { return Alarms.Length; }
        }

        public AlarmStorageMock() {
        }
    }
}
