using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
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
            dataManager = new DataManager(rtdb);
        }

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
            rtdb.SetNewData((ParameterRawData) read);
            Assert.Equal(3u, dataManager.FanSpeed.Value);

            var tmin = RtdbDataConverter.ToRaw(14.5f);
            communicator.ParamsWrite(new[] {new ParameterRawData(ParameterNames.BypassTmin, tmin)});
            communicator.DoWork();
            var clock = Stopwatch.StartNew();
            while (board.GetUInt32(Register(ParameterNames.BypassTmin)) != tmin.RawValue && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
            communicator.EndWork();

            Assert.Equal(tmin.RawValue, board.GetUInt32(Register(ParameterNames.BypassTmin)));
        }

        [Fact]
        public void DemoValuesReachTheDataManagerThroughTheDemoStorage()
        {
            var demo = new DemoStorage(storage);
            var result = new XmlRtdbHandler().Import(XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RtdbDemo.xml")));
            foreach (var prd in result.Data)
                demo.SetValue(prd);
            demo.SetValue(new ParameterRawData(ParameterNames.BypassTmax, RtdbDataConverter.ToRaw(26f)));

            foreach (var name in new[] {ParameterNames.Termo2, ParameterNames.BypassTmax, ParameterNames.RtdbGenerateVersion})
                rtdb.SetNewData(new ParameterRawData(name, demo.GetValue(name)));

            Assert.Equal(21f, dataManager.T2.Value);
            Assert.Equal(26f, dataManager.BypassTmax.Value);
            Assert.Equal(storage.DbGenerationId, rtdb.RTDBgenerateVers.Data);
        }
    }
}
