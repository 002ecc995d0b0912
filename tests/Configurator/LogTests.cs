/*
 * Tests the device logs: an alarm log read from a BoardStandIn's file records and parsed, wrapped,
 * short and erased logs, a read from a silent board, a stopped read, calibration records, the
 * calibration and alarm view models, and the history CSV round trip. The helpers build log bytes
 * in the board's little-endian layout and pack them two per register, so the parsers see what a
 * file record read would give them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Transports;
using Stubs.Board;
using Valbetra.Uvc.Configurator.DeviceLogsManager;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Configurator.Utils;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb.Logs;
using Xunit;

namespace Tests.Configurator
{
    public class LogTests
    {
        private static readonly DateTime Time = new DateTime(2026, 3, 1, 12, 0, 0);

        /// <summary>
        /// The board's memory holds the log little-endian; a register carries two of its bytes.
        /// </summary>
        private static ushort[] ToRegisters(List<byte> bytes)
        {
            // Pads an odd count with a zero byte, which changes the caller's list. Bytes 0x34 and
            // 0x12 then become register 0x1234, with the first byte in the low half.
            if (bytes.Count % 2 != 0) bytes.Add(0);
            return Enumerable.Range(0, bytes.Count / 2).Select(i => (ushort) (bytes[2 * i] | bytes[2 * i + 1] << 8)).ToArray();
        }

        private static List<byte> AlarmLog(params Tuple<DateTime, byte>[] entries)
        {
            var bytes = new List<byte>();
            // The header is two 32-bit ints, both set to the entry count here. Each entry then
            // takes five bytes: a 4-byte board timestamp and a 1-byte id. BitConverter writes in
            // machine byte order, which these tests take to be little-endian.
            bytes.AddRange(BitConverter.GetBytes(entries.Length));
            bytes.AddRange(BitConverter.GetBytes(entries.Length));
            foreach (var e in entries)
            {
                bytes.AddRange(BitConverter.GetBytes(DateTimeConverter.ConvertToUnixTimestamp(e.Item1)));
                bytes.Add(e.Item2);
            }
            return bytes;
        }

        private static Word[] Words(ushort[] registers)
        {
            return registers.Select(r => new Word(r)).ToArray();
        }

        [Fact]
        public void TheAlarmLogIsReadFromTheBoardsFileRecordsAndParsed()
        {
            // The alarm log starts at byte 0x3EE00, in wire file 13.
            var file = new ushort[9999];
            var log = ToRegisters(AlarmLog(Tuple.Create(Time, (byte) 0x13), Tuple.Create(Time.AddMinutes(5), (byte) 0x02)));
            // Offset trace: 0x3EE00 is 257536 bytes; minus 12 * 19998 = 239976, that leaves 17560
            // bytes into file 13, which is register 8780.
            Array.Copy(log, 0, file, (0x3EE00 - 12 * 19998) / 2, log.Length);
            var board = new BoardStandIn();
            board.FileRecords[13] = file;
            var reader = new AlarmsReader();
            reader.SetDevice(new ModbusSerialTransport(board));

            Assert.True(reader.ReadDataFromDevice(new ProgressMaster()));
            var alarms = new AlarmsParser().ParseData(reader.GetOutBuffer()).Entries.ToArray();

            Assert.Equal(2, alarms.Length);
            Assert.Equal(AlarmId.E03_Sensor_T_Supply, alarms[0].Id);
            Assert.True(alarms[0].Acknowledge);
            Assert.Equal(Time.AddMinutes(5), alarms[1].TimeStamp);
            Assert.False(alarms[1].Acknowledge);
        }

        [Fact]
        public void AWrappedAlarmLogKeepsEachEntryInItsSlot()
        {
            var entries = Enumerable.Range(0, 100).Select(i => Tuple.Create(Time.AddMinutes(i), (byte) 0x02)).ToArray();
            var bytes = AlarmLog(entries);
            // Drops the 8-byte header and puts in one whose first int is 3 while the second stays
            // 100; the entries must still come out in the order they were written.
            bytes.RemoveRange(0, 8);
            bytes.InsertRange(0, BitConverter.GetBytes(3).Concat(BitConverter.GetBytes(100)));

            var alarms = new AlarmsParser().ParseData(Words(ToRegisters(bytes))).Entries.ToArray();

            Assert.Equal(entries.Select(e => e.Item1), alarms.Select(a => a.TimeStamp));
        }

        [Fact]
        public void ALogReadFromABoardThatNeverAnswersFails()
        {
            var reader = new AlarmsReader();
            reader.SetDevice(new ModbusSerialTransport(new BoardStandIn(address: 7)));

            // Runs as a task so that a read that never gives up fails the test after 5000 ms
            // instead of hanging it.
            var read = Task.Run(() => reader.ReadDataFromDevice(new ProgressMaster()));

            Assert.True(read.Wait(5000));
            Assert.False(read.Result);
            Assert.Null(reader.GetOutBuffer());
        }

        [Fact]
        public void ALogReadStoppedBeforeItStartsSkipsTheReadAndStillReports()
        {
            Registrations.Ensure();
            var manager = new LogsManager(new Valbetra.Uvc.Configurator.Models.DeviceRunner());
            var reported = new ManualResetEventSlim();
            manager.AlarmLogReaded += (s, e) => reported.Set();

            Assert.Equal(LogReadRequestResult.Accepted, manager.StartReadAlarms());
            // Stop comes right after the read is accepted, and AlarmLogReaded must still be raised
            // within two seconds.
            manager.Stop();

            Assert.True(reported.Wait(2000));
        }

        [Fact]
        public void TheCalibrationLogRecordsAreDecoded()
        {
            // One leading byte of 2, then records of nine bytes each: a 4-byte timestamp, two
            // 16-bit speeds and a status byte. The 19 bytes are padded to 20, which is 10
            // registers.
            var bytes = new List<byte> {2};
            foreach (var r in new[] {new[] {120, 110, 0}, new[] {130, 125, 1}})
            {
                bytes.AddRange(BitConverter.GetBytes(DateTimeConverter.ConvertToUnixTimestamp(Time)));
                bytes.AddRange(BitConverter.GetBytes((ushort) r[0]));
                bytes.AddRange(BitConverter.GetBytes((ushort) r[1]));
                bytes.Add((byte) r[2]);
            }

            var records = new CalibrationParser().ParseData(Words(ToRegisters(bytes))).Entries.ToArray();

            Assert.Equal(2, records.Length);
            Assert.Equal(130, records[1].InletSpeed);
            Assert.Equal(125, records[1].ExhaustSpeed);
            Assert.Equal(1, records[1].Status);
            Assert.Equal(Time, records[0].TimeStamp);
        }

        [Fact]
        public void TheCalibrationTabListsTheInitialRunThenTheWeeklyOnes()
        {
            Registrations.Ensure();
            var vm = new CalibrationViewModel();

            // CalibrationStorageMock yields four entries here; the first is shown as the initial
            // calibration and the other three as weekly.
            vm.UpdateLogData(new CalibrationStorageMock());

            var states = vm.Entries.Select(e => e.State).ToArray();
            Assert.Equal(4, states.Length);
            Assert.Equal(Resources.ServoflowCalibration_CalibrationStateInitial, states[0]);
            Assert.All(states.Skip(1), s => Assert.Equal(Resources.ServoflowCalibration_CalibrationStateWeekly, s));
        }

        [Fact]
        public void ShortOrErasedLogsGiveNoLog()
        {
            // One register is too short for the alarm header, 0xFFFF is the all-ones content of
            // erased memory, and a leading 5 has no record bytes after it; all three must give
            // null.
            Assert.Null(new AlarmsParser().ParseData(Words(new ushort[] {1})));
            Assert.Null(new CalibrationParser().ParseData(Words(new ushort[] {0xFFFF, 0})));
            Assert.Null(new CalibrationParser().ParseData(Words(new ushort[] {5, 0})));
        }

        [Fact]
        public void AHistoryExportedToCsvImportsBack()
        {
            var storage = new HistoryStorageMock();
            var converter = new HistoryLogCsvConverter();

            // The CSV text is split back into lines on Environment.NewLine before it is parsed
            // into points.
            var lines = converter.Convert(storage).ToString().Split(new[] {Environment.NewLine}, StringSplitOptions.None);
            var points = converter.Parse(lines).ToArray();

            var entries = storage.Entries.ToArray();
            Assert.Equal(entries.Length, points.Length);
            // Timestamps are compared as strings in the default format, T1 to three decimals and
            // Taho1 to one. The bypass value comes back as a bool, true for any nonzero value.
            Assert.Equal(entries[5].TimeStamp.ToString(), points[5].TimeStamp.ToString());
            Assert.Equal(entries[5].RamIdxT1.Value, points[5].RamIdxT1, 3);
            Assert.Equal(entries[5].HALTaho1.Value, points[5].HALTaho1, 1);
            Assert.Equal(entries[7].HALByp_F.Value != 0, points[7].HALByp_F);
        }

        [Fact]
        public void TheAlarmListHidesRestartAndRestoreUnlessAllAreAsked()
        {
            Registrations.Ensure();
            var vm = new AlarmLogViewModel();
            var storage = new AlarmStorage(new AlarmLogHeader(3, 3), new[]
            {
                new AlarmLogEntry(Time, AlarmId.E09_Unit_Reiniciado, true),
                new AlarmLogEntry(Time.AddHours(1), AlarmId.E04_Sensor_T_Exterior, true),
                new AlarmLogEntry(Time.AddHours(2), AlarmId.E15_Unit_Restaurado, false)
            });

            vm.UpdateLogData(storage);
            // By default the restart and restore entries are left out, leaving only the sensor
            // alarm.
            Assert.Equal(new[] {AlarmId.E04_Sensor_T_Exterior}, vm.Entries.Select(e => e.ID).ToArray());

            // Settings.Default is shared by all tests, so the flag is put back in finally even if
            // the update throws.
            Settings.Default.ShowAllAlarmsInLog = true;
            try
            {
                vm.UpdateLogData(storage);
            }
            finally
            {
                Settings.Default.ShowAllAlarmsInLog = false;
            }
            // With every alarm shown, the list comes out newest first, the reverse of the storage
            // order.
            Assert.Equal(new[] {AlarmId.E15_Unit_Restaurado, AlarmId.E04_Sensor_T_Exterior, AlarmId.E09_Unit_Reiniciado},
                vm.Entries.Select(e => e.ID).ToArray());
        }
    }
}
