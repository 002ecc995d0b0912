/*
 * Scans every serial port for a board that answers Modbus RTU at slave address 1 and 115200 baud,
 * and returns one DeviceDescriptor per port that replied. FindDevice drives the scan under a lock
 * shared by all instances. For each port it issues a fixed sequence of two-register reads through
 * GetUintFromBoard, which maps a parameter name to its register address via the RTDB schema
 * resolved from the Unity container in the constructor. A port that fails any read is logged and
 * skipped, so the result holds only fully read boards. A failure while listing ports shows a
 * message box and returns what was found so far.
 */
namespace Valbetra.Uvc.Configurator.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO.Ports;

    using Valbetra.Uvc.Configurator.Properties;
    using Valbetra.Uvc.Core;
    using Valbetra.Uvc.Rtdb;

    using Melbeto.Communication.Modbus.Messages;
    using Melbeto.Communication.Modbus.Transports;
    using Melbeto.Communication.Serial;

    using Unity;

    using NLog;

    using MessageBox = System.Windows.MessageBox;
    using MessageBoxButton = System.Windows.MessageBoxButton;

    /// <summary>
    /// Поиск подключённых устройств.
    /// </summary>
    public class DeviceRunner : IDeviceRunner
    {
        /// <summary>
        /// Shared by every instance, so two scans never run at the same time.
        /// </summary>
        private static readonly object lockObject = new object();
        private readonly RtdbConstStorage rtdbSchema;
        private string portName;

        public DeviceRunner()
        {
            // The schema is taken from the shared container once; every register address used by
            // GetUintFromBoard comes from it.
            rtdbSchema = InstanceManager.Container.Resolve<RtdbConstStorage>();
        }

        public string PortName
        {
            get => this.portName;

            private set => this.portName = value;
        }

        [Localizable(false)]
        public IList<DeviceDescriptor> FindDevice()
        {
            lock (lockObject)
            {
                var result = new List<DeviceDescriptor>();

                try
                {
                    var ports = SerialPort.GetPortNames();
                    // Cleared at the start of every scan.
                    this.PortName = string.Empty;

                    // Ports are probed one after another, so a scan takes as long as all ports'
                    // replies or failures together.
                    foreach (var port in ports)
                    {
                        this.logger.Debug("Checking {0}", port);
                        ModbusSerialTransport modbusTransport = null;
                        try
                        {
                            // Each port gets its own transport, which is disposed on both the
                            // success and the failure path before the next port is tried.
                            modbusTransport =
                                new ModbusSerialTransport(
                                    new SerialPortWrapper { PortName = port, BaudRate = 115200 });

                            // Any read that throws jumps to the catch below, so a port is added
                            // only if all twelve reads succeed.
                            var l = this.GetUintFromBoard(modbusTransport, ParameterNames.DeviceSerialNumberLow);
                            var h = this.GetUintFromBoard(modbusTransport, ParameterNames.DeviceSerialNumberHi);
                            var name1 = this.GetUintFromBoard(modbusTransport, ParameterNames.BoardName_1);
                            var name2 = this.GetUintFromBoard(modbusTransport, ParameterNames.BoardName_2);
                            var name3 = this.GetUintFromBoard(modbusTransport, ParameterNames.BoardName_3);
                            var name4 = this.GetUintFromBoard(modbusTransport, ParameterNames.BoardName_4);
                            var name5 = this.GetUintFromBoard(modbusTransport, ParameterNames.BoardName_5);
                            var name6 = this.GetUintFromBoard(modbusTransport, ParameterNames.BoardName_6);
                            var name7 = this.GetUintFromBoard(modbusTransport, ParameterNames.BoardName_7);
                            var name8 = this.GetUintFromBoard(modbusTransport, ParameterNames.BoardName_8);
                            // The eight 32-bit words are joined by RtdbDataConverter into the
                            // board name string.
                            var boardname =
                                RtdbDataConverter.GetString(new[] { name1, name2, name3, name4, name5, name6, name7, name8 });

                            var rtgv = this.GetUintFromBoard(modbusTransport, ParameterNames.RtdbGenerateVersion);
                            var fv = this.GetUintFromBoard(modbusTransport, ParameterNames.FirmwareVersion);

                            // The high word fills the upper 32 bits and the low word the lower 32
                            // bits, e.g. h = 1, l = 5 gives 0x100000005 before formatting.
                            var strSerial = SystemNumberRtdbDataHandler.ToFormatString((((ulong)h) << 32) | l);
                            result.Add(new DeviceDescriptor
                            {
                                Port = port,
                                Serial = strSerial,
                                BoardName = boardname,
                                RtdbGenerateVersion = rtgv,
                                FirmwareVersion = RtdbDataConverter.GetFirmwareVersion(fv)
                            });
                            modbusTransport.Dispose();
                        }
                        catch (Exception e)
                        {
                            if (modbusTransport != null)
                            {
                                modbusTransport.Dispose();
                            }

                            // A silent or non-Modbus port is an expected case, so it is logged
                            // only at debug level and the scan continues.
                            this.logger.DebugException(port + " failed.", e);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Reached only when port listing itself fails; per-port errors never get here.
                    this.logger.ErrorException("Port enumeration exception", e);
                    MessageBox.Show(
                        Resources.DeviceRunner_PortEnumerationExceptionMessage + e.Message,    
                        Resources.DeviceRunner_PortEnumerationExceptionMessageTitle,
                        MessageBoxButton.OK);
                }

                // May be empty when no port answered or the port list could not be read; it is
                // never null.
                return result;
            }
        }

#region Helpers
        /// <summary>
        /// Every probe addresses Modbus slave 1.
        /// </summary>
        private const byte ModbusSlaveAddress = 0x01;
        private readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Reads one 32-bit parameter as two consecutive holding registers (function 0x03) and
        /// joins them, the first register supplying the low 16 bits and the second the high 16
        /// bits.
        /// </summary>
        private uint GetUintFromBoard(ModbusSerialTransport transp, ParameterNames name)
        {
            var entry = this.rtdbSchema.GetEntry(name);
            // Each parameter takes two registers, so parameter number n starts at register 2n; for
            // example parameter 5 is read from registers 10 and 11.
            var request = new X03RtuRequestMessage(
                               ModbusSlaveAddress,
                               new Melbeto.Communication.Modbus.DataTypes.Word((int)entry.Parameter * 2),
                               new Melbeto.Communication.Modbus.DataTypes.Word(2));
            var message = request.ToBytes();
            var rawData = transp.Send(message);
            var resultMsg = MessageParser.ParseToX03RtuResponse(rawData);
            var regBytes = new byte[4];
            // Only the first two bytes of each register's value are copied, which on a
            // little-endian machine are its low 16 bits.
            Buffer.BlockCopy(BitConverter.GetBytes(resultMsg.RegistersData[0].Value), 0, regBytes, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes(resultMsg.RegistersData[1].Value), 0, regBytes, 2, 2);
            // With register 0 = 0x1234 and register 1 = 0xABCD this yields 0xABCD1234 on a
            // little-endian machine.
            return BitConverter.ToUInt32(regBytes, 0);
        }

#endregion
    }
}
