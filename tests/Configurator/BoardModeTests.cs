/*
 * Exercises the configurator's Modbus paths against a BoardStandIn reached through
 * ModbusSerialTransport. The tests read a parameter into the real-time database, write one back
 * from the communicator's worker, probe a port at startup, and feed demo values through
 * DemoStorage. Every test gets a fresh RtdbConstStorage, RealTimeDataBase and DataManager from the
 * constructor, since xUnit builds a new instance per test. Private methods are reached by
 * reflection, and asynchronous writes are checked by polling the board's registers for up to five
 * seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using Melbeto.Communication.Core;
using Melbeto.Communication.Modbus.Transports;
using Stubs.Board;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Utils;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;
using Xunit;

namespace Tests.Configurator
{
    public class BoardModeTests
    {
        private readonly RtdbConstStorage storage = new RtdbConstStorage();
        private readonly RealTimeDataBase rtdb;
        private readonly DataManager dataManager;

        public BoardModeTests()
        {
            rtdb = new RealTimeDataBase(storage);
            // The DataManager is built on this rtdb, so data passed to rtdb.SetNewData shows up in
            // the parameter values the assertions read.
            dataManager = new DataManager(rtdb);
        }

        /// <summary>
        /// Each parameter takes a two-register 32-bit slot, so its first register is twice its enum
        /// value. A parameter numbered 5 would sit in registers 10 and 11, low word first, as
        /// BoardStandIn.SetUInt32 stores it.
        /// </summary>
        private static int Register(ParameterNames name)
        {
            return (int) name * 2;
        }

        /// <summary>
        /// Mono's Dispatcher can't post the communicator's events, so the polling read it runs on
        /// its worker is called directly and its result handed to the database as the controller
        /// does.
        /// </summary>
        [Fact]
        public void ABoardValueIsReadOverModbusAndAWriteReachesTheBoard()
        {
            var board = new BoardStandIn();
            board.SetUInt32(Register(ParameterNames.FanSpeed), 3);
            var communicator = new BoardCommunicator(new ModbusSerialTransport(board), 1, Dispatcher.CurrentDispatcher);

            var read = typeof(BoardCommunicator).GetMethod("ReadParameterFromRtdb", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(communicator, new object[] {ParameterNames.FanSpeed});
            // The raw data from the board goes through the database, so the check below covers the
            // Modbus read and the conversion to FanSpeed together.
            rtdb.SetNewData((ParameterRawData) read);
            Assert.Equal(3u, dataManager.FanSpeed.Value);

            var tmin = RtdbDataConverter.ToRaw(14.5f);
            communicator.ParamsWrite(new[] {new ParameterRawData(ParameterNames.BypassTmin, tmin)});
            communicator.DoWork();
            var clock = Stopwatch.StartNew();
            // The loop only waits. If the write hasn't arrived within 5000 ms, the loop ends and
            // the assertion after EndWork fails with the value the board still holds.
            while (board.GetUInt32(Register(ParameterNames.BypassTmin)) != tmin.RawValue && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
            communicator.EndWork();

            Assert.Equal(tmin.RawValue, board.GetUInt32(Register(ParameterNames.BypassTmin)));
        }

        /// <summary>
        /// FindDevice shows a message box on a port enumeration failure, so Mono can't compile it;
        /// its probe of one port, which a silent port fails and FindDevice then skips, runs here.
        /// </summary>
        [Fact]
        public void AWeekProgramExchangeThatFailsLeavesTheWorkerRunning()
        {
            var board = new BoardStandIn();
            var line = new FailingTransport(new ModbusSerialTransport(board), 2);
            var communicator = new BoardCommunicator(line, 1, Dispatcher.CurrentDispatcher);
            communicator.WriteWeekProgram(Valbetra.Uvc.Configurator.Models.DayProgramCollection.CreateEmpty());
            communicator.DoWork();
            var clock = Stopwatch.StartNew();
            // Waiting until both planned failures are used up means the week program exchange has
            // failed before the BypassTmin write is queued, so the write can't be the send that
            // fails.
            while (line.Failures > 0 && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);

            var tmin = RtdbDataConverter.ToRaw(14.5f);
            communicator.ParamsWrite(new[] {new ParameterRawData(ParameterNames.BypassTmin, tmin)});
            clock.Restart();
            while (board.GetUInt32(Register(ParameterNames.BypassTmin)) != tmin.RawValue && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
            communicator.EndWork();

            Assert.Equal(tmin.RawValue, board.GetUInt32(Register(ParameterNames.BypassTmin)));
        }

        /// <summary>Its first sends fail as on an unplugged line; the rest reach the board.</summary>
        private sealed class FailingTransport : ITransport
        {
            private readonly ITransport board;
            /// <summary>
            /// Volatile because the worker decrements it inside Send while the test thread polls
            /// it.
            /// </summary>
            public volatile int Failures;

            public FailingTransport(ITransport board, int failures)
            {
                this.board = board;
                Failures = failures;
            }

            public byte[] Send(byte[] data)
            {
                if (Failures > 0)
                {
                    Failures--;
                    throw new TimeoutException("The line is down.");
                }
                return board.Send(data);
            }

            public bool Connect() { return board.Connect(); }
            public bool IsConnected { get { return board.IsConnected; } }
            /// <summary>
            /// The timeouts are only stored, and ForceReset and Flush do nothing, so only Send,
            /// Receive and the connection calls reach the wrapped transport.
            /// </summary>
            public int ReceiveTimeout { get; set; }
            public int SendTimeout { get; set; }
            public void ForceReset() { }
            public void Flush() { }
            public byte[] Receive() { return board.Receive(); }
            public void Disconnect() { board.Disconnect(); }
            public void Dispose() { board.Dispose(); }
        }

        [Fact]
        public void TheStartupProbeReadsABoardAndASilentPortFails()
        {
            Registrations.Ensure();
            var runner = new DeviceRunner();
            var probe = typeof(DeviceRunner).GetMethod("GetUintFromBoard", BindingFlags.NonPublic | BindingFlags.Instance);
            var board = new BoardStandIn();
            board.SetUInt32(Register(ParameterNames.DeviceSerialNumberLow), 0x00012345);

            Assert.Equal(0x00012345u, probe.Invoke(runner, new object[] {new ModbusSerialTransport(board), ParameterNames.DeviceSerialNumberLow}));
            // The board at address 7 ignores frames addressed elsewhere, so the probe gets no
            // reply and the timeout from the empty read surfaces; reflection wraps it in a
            // TargetInvocationException.
            var silent = new ModbusSerialTransport(new BoardStandIn(address: 7));
            var failure = Assert.Throws<TargetInvocationException>(() => probe.Invoke(runner, new object[] {silent, ParameterNames.FirmwareVersion}));
            Assert.IsType<TimeoutException>(failure.InnerException);
        }

        [Fact]
        public void DemoValuesReachTheDataManagerThroughTheDemoStorage()
        {
            var demo = new DemoStorage(storage);
            // RtdbDemo.xml is loaded from the test output directory and every imported value goes
            // into the demo storage. BypassTmax is then overwritten with 26, so that one value
            // comes from the test rather than from the file.
            var result = new XmlRtdbHandler().Import(XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RtdbDemo.xml")));
            foreach (var prd in result.Data)
                demo.SetValue(prd);
            demo.SetValue(new ParameterRawData(ParameterNames.BypassTmax, RtdbDataConverter.ToRaw(26f)));

            foreach (var name in new[] {ParameterNames.Termo2, ParameterNames.BypassTmax, ParameterNames.RtdbGenerateVersion})
                rtdb.SetNewData(new ParameterRawData(name, demo.GetValue(name)));

            Assert.Equal(21f, dataManager.T2.Value);
            Assert.Equal(26f, dataManager.BypassTmax.Value);
            Assert.Equal(storage.DbGenerationId, rtdb.RtdbGenerateVersion.Data);
        }
    }
}
