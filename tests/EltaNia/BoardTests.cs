/*
 * Checks the serial Modbus layer without a device. CrcMatches recomputes a frame's CRC and
 * compares it with the frame's last two bytes, and the query builders are checked byte by byte.
 * Operations on a port name that doesn't exist show their failure results. The transport's
 * instance is reached by reflection to test its lock from two threads.
 */
using System;
using System.IO.Ports;
using System.Threading;
using EltaNia.Modbus;
using EltaNia.Modbus.Modbus;
using EltaNia.Modbus.Serial;
using Xunit;

namespace Tests.EltaNia
{
    // Board, ModbusProvider and the transport talk only to a real SerialPort, which Mono can't open
    // on a pseudo-terminal: these tests check the frame and CRC pieces the requests are built from,
    // ConfigManager, the failure results on a missing port, and the transport's lock.
    public class BoardTests
    {
        // The board's answer to the version read: register 24 = 02 44, version 2.68.
        private static readonly byte[] Reply = {0x01, 0x03, 0x02, 0x02, 0x44, 0xB9, 0x17};

        /// <summary>
        /// The CRC covers every byte but the last two, which BitConverter reads in the machine's
        /// byte order, low byte first on little-endian hosts.
        /// </summary>
        private static bool CrcMatches(byte[] response)
        {
            ushort crc = ModbusCRC.Get(response, 0, response.Length - 2);
            return crc == BitConverter.ToUInt16(response, response.Length - 2);
        }

        [Fact]
        public void VersionReadCarriesTheStandardCrcLowByteFirstAndItsReplyChecks()
        {
            // PackQueryCRC is expected to leave the two CRC bytes zero; the CRC of the first six
            // bytes is computed and compared on its own.
            byte[] frame = new ModbusFunctionRHR0x03().PackQueryCRC(24, 1);
            Assert.Equal(new byte[] {0x01, 0x03, 0x00, 0x18, 0x00, 0x01, 0x00, 0x00}, frame);
            Assert.Equal(0x0D04, ModbusCRC.Get(frame, 0, frame.Length - 2));
            Assert.True(CrcMatches(Reply));
        }

        [Fact]
        public void AReplyWithAWrongCrcFailsAndAFailedReadGivesNull()
        {
            byte[] corrupt = (byte[]) Reply.Clone();
            // Changing one data byte must make the stored CRC stop matching.
            corrupt[4] = 0x45;
            Assert.False(CrcMatches(corrupt));
            // A read through Board on a port that can't be opened yields null rather than
            // throwing.
            Assert.Null(new Board("NO_SUCH_PORT", 115200, false).ReadHoldRegister(24, 1));
        }

        [Fact]
        public void AFailedProviderReadThrowsInsteadOfGivingFFFF()
        {
            var provider = new ModbusProvider();
            // Connect is given a timeout of 100; the read afterwards must throw instead of
            // returning a value.
            provider.Connect("NO_SUCH_PORT", 115200, 8, StopBits.One, Parity.None, 100);
            Assert.ThrowsAny<Exception>(() => provider.ReadSingleHoldingRegister(24));
        }

        [Fact]
        public void QueriesHaveTheirFixedLengthsAndLengthByte()
        {
            // A query without CRC is six bytes: slave address, function, then the start of 24 and
            // the count of 10 as big-endian words.
            Assert.Equal(new byte[] {0x01, 0x03, 0x00, 0x18, 0x00, 0x0A}, new ModbusFunctionRHR0x03().PackQuery(24, 10));
            Assert.Equal(6, new ModbusFunctionRIR0x04().PackQuery(24, 10).Length);
            byte[] record = new ModbusFunctionWFR0x15().PackQuery(1, 0, 4, new byte[4]);
            // The third byte of a file-record query counts the bytes that follow it.
            Assert.Equal(record.Length - 3, record[2]);
        }

        [Fact]
        public void CrcQueriesGoToTheSlaveAddressTheirReplyIsCheckedAgainst()
        {
            var holding = new ModbusFunctionRHR0x03 { SlaveAddress = 5 };
            // SlaveAddress becomes the first byte of the query, and a reply from the same address
            // 5 unpacks to its two data bytes.
            Assert.Equal(5, holding.PackQueryCRC(24, 1)[0]);
            Assert.Equal(new byte[] {0x02, 0x44}, holding.UnPackResponse(new byte[] {0x05, 0x03, 0x02, 0x02, 0x44, 0, 0}));
            Assert.Equal(5, new ModbusFunctionRIR0x04 { SlaveAddress = 5 }.PackQueryCRC(24, 1)[0]);
        }

        [Fact]
        public void ANewPortEntryTakesTheCurrentDefaults()
        {
            using (var configurator = new SerialConfigurator())
            {
                configurator.SetDefaultRetries(7);
                configurator.SetDefaultSpeed(false);
                configurator.SetSpeedByPortName("COM5", false);
                configurator.SetRetriesByPortName("COM6", 2);
                // COM5 got only a speed, so its retries are the default 7. COM6 got only retries,
                // so it takes the default speed, which after SetDefaultSpeed(false) the test
                // expects to be Fast.
                Assert.Equal(7, ConfigManager.GetRetries("COM5"));
                Assert.Equal(SerialPowerNetSpeed.Fast, ConfigManager.GetSpeed("COM6"));
            }
        }

        [Fact]
        public void ReceiveGivesNullWhileAnotherThreadHoldsTheTransport()
        {
            // The type is fetched by name and its instance through GetInstance, so renaming either
            // breaks the test here.
            Type type = typeof(Board).Assembly.GetType("EltaNia.Modbus.Modbus.ModbusSerialPortTransport");
            object transport = type.GetMethod("GetInstance").Invoke(null, null);
            var held = new ManualResetEvent(false);
            var release = new ManualResetEvent(false);
            // The holder takes the transport's lock and keeps it until release is set, so Receive
            // can't get it.
            var holder = new Thread(() => { lock (transport) { held.Set(); release.WaitOne(); } });
            holder.Start();
            held.WaitOne();
            // result starts non-null, so only a null returned by Receive passes the final check.
            object result = transport;
            Exception error = null;
            // Receive interrupts the thread it runs on when it gives up, so it gets its own thread.
            var receiver = new Thread(() =>
            {
                // Invoke wraps anything Receive throws in a TargetInvocationException, hence the
                // InnerException.
                try { result = type.GetMethod("Receive").Invoke(transport, new object[] {"COM1"}); }
                catch (Exception ex) { error = ex.InnerException; }
            });
            receiver.Start();
            receiver.Join();
            // The lock is released only after the receiver has finished, so Receive returns while
            // the lock is still held.
            release.Set();
            holder.Join();
            Assert.Null(error);
            Assert.Null(result);
        }
    }
}
