/*
 * Runs ModbusSerialTransport against BoardStandIn, whose Registers and FileRecords the tests fill
 * before sending requests and check afterwards. Each test gets a fresh board and a transport
 * connected in the constructor. The last test uses a transport of its own with an observer, so it
 * can stop a Send midway.
 */
using System;
using System.Threading;
using Melbeto.Communication.Core;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Messages;
using Melbeto.Communication.Modbus.Transports;
using Stubs.Board;
using Xunit;

namespace Tests.Modbus
{
    public class TransportTests
    {
        private readonly BoardStandIn board = new BoardStandIn();
        private readonly ModbusSerialTransport transport;

        public TransportTests()
        {
            transport = new ModbusSerialTransport(board);
            transport.Connect();
        }

        [Fact]
        public void SendReturnsTheWholeReplyOfEachFunction()
        {
            board.Registers[5] = 0xBEEF;
            // Reading two registers from 4 covers registers 4 and 5; register 4 was never set and
            // comes back as 0.
            byte[] read = transport.Send(new X03RtuRequestMessage(1, new Word(4), new Word(2)).ToBytes());
            Assert.Equal(new[] {new Word(0), new Word(0xBEEF)}, MessageParser.ParseToX03RtuResponse(read).RegistersData);

            byte[] write = transport.Send(new X10RtuRequestMessage(1, new Word(9), new Word(1), new[] {new Word(42)}).ToBytes());
            // The write reply is 8 bytes, and the value lands in register 9.
            Assert.Equal(8, write.Length);
            Assert.Equal(42, board.Registers[9]);

            board.FileRecords[2] = new ushort[] {1, 2, 3, 4};
            // The sub-request asks file 2, from record 1, for 3 records, giving the last three of
            // its four values.
            byte[] file = transport.Send(new X14RtuRequestMessage(1, new[] {new X14RtuSubRequest(new Word(2), new Word(1), new Word(3))}).ToBytes());
            var x14 = (X14RtuResponseMessage) MessageParser.TryParseToX14RtuResponse(file).Message;
            Assert.Equal(new[] {new Word(2), new Word(3), new Word(4)}, x14.SubResponses[0].RegistersData);
        }

        [Fact]
        public void NoReplyEndsInATimeout()
        {
            byte[] request = new X03RtuRequestMessage(7, new Word(0), new Word(1)).ToBytes();
            // The request goes to slave address 7, which the test expects never to answer, so Send
            // ends in a TimeoutException.
            Assert.Throws<TimeoutException>(() => transport.Send(request));
        }

        [Fact]
        public void AReceiveThatCannotTakeTheLockReturnsNoReply()
        {
            var observer = new HoldingObserver();
            var held = new ModbusSerialTransport(board, observer);
            var exchange = new Thread(() => held.Send(new X03RtuRequestMessage(1, new Word(0), new Word(1)).ToBytes()));
            exchange.Start();
            // The exchange is now blocked in OnSent while holding the transport's lock.
            observer.Sending.WaitOne();

            // received starts non-null, so only a null from Receive passes the check.
            byte[] received = new byte[0];
            var reader = new Thread(() => received = held.Receive());
            reader.Start();
            reader.Join();
            // The exchange is released only after the reader has returned.
            observer.Release.Set();
            exchange.Join();

            Assert.Null(received);
        }

        /// <summary>Holds the transport's lock inside Send until released.</summary>
        private sealed class HoldingObserver : ITrafficObserver
        {
            /// <summary>
            /// Sending resets after one wait. Release stays set, so any later OnSent passes
            /// straight through.
            /// </summary>
            public readonly AutoResetEvent Sending = new AutoResetEvent(false);
            public readonly ManualResetEvent Release = new ManualResetEvent(false);

            public void OnSent(byte[] data)
            {
                Sending.Set();
                Release.WaitOne();
            }

            public void OnKicked(byte[] data) { }

            public void OnReceived(byte[] data) { }
        }
    }
}
