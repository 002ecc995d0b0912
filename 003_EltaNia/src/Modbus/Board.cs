/*
 * Reads registers from a device over a serial port using Modbus-style frames. Each request packs a
 * query, writes its CRC into the last two bytes with the low byte first, and sends it. It then
 * waits, reads the reply, checks the reply's CRC and returns the data bytes that follow the byte
 * count at index 2. Connect configures the port once, and each request opens and closes it, so one
 * Board can be reused between calls. ReadHoldRegister logs failures and returns null, while
 * Measure goes through ReadRTDBParameter, which throws.
 */
using System;
using System.Linq;
using System.Windows;
using EltaNia.Modbus.Modbus;
using System.IO.Ports;

namespace EltaNia.Modbus
{
    public class Board
    {
        /// <summary>
        /// Configured in Connect but opened only inside each read, and always closed again in that
        /// read's finally block.
        /// </summary>
        SerialPort _serialPort;
        String portName;
        int baudRate;
        bool needLog = false;

        /// <summary>
        /// Only configures the port with 8 data bits, one stop bit, no parity and a 5000 ms read
        /// and write timeout; the port is not opened here.
        /// </summary>
        public Board(string portName, int baudRate, bool _needLog)
        {
            _serialPort = new SerialPort();
            needLog = _needLog;
            this.portName = portName;
            this.baudRate = baudRate;
            Connect(portName, baudRate, 8, StopBits.One, Parity.None, 5000);
        }

        /// <summary>
        /// These settings are stored on the port object and take effect at the next Open in a read
        /// method.
        /// </summary>
        public void Connect(string serialPortName, 
            int rate, 
            int dataBit, 
            StopBits stopBits, 
            Parity parity,
            int timeout)
        {
            portName = serialPortName;
            _serialPort.PortName = portName;
            _serialPort.BaudRate = rate;
            _serialPort.StopBits = stopBits;
            _serialPort.Parity = parity;
            _serialPort.DataBits = dataBit;
            _serialPort.ReadTimeout = timeout;
            _serialPort.WriteTimeout = timeout;
        }

        public byte[] ReadHoldRegister(ushort _regAddress,
                                    ushort numRegisters)
        {
            ModbusFunctionRHR0x03 msg0x03 = new ModbusFunctionRHR0x03();
            byte[] sendmsg = msg0x03.PackQueryCRC(_regAddress, numRegisters);
            byte[] recMsg = null;
            // The CRC covers every byte except the last two, which receive it with the low byte
            // first.
            ushort crc = ModbusCRC.Get(sendmsg, 0, sendmsg.Length - 2);
            sendmsg[sendmsg.Length - 1] = (byte)((crc >> 8) & 0xFF);
            sendmsg[sendmsg.Length - 2] = (byte)(crc & 0xFF);
            try
            {
                _serialPort.Open();
                LogMessageToFile("ReadHoldRegister Open OK");
                _serialPort.Write(sendmsg, 0, sendmsg.Length);
                LogMessageToFile("ReadHoldRegister Write OK");
                // Reads whatever has arrived after a fixed 200 ms wait; a longer reply is cut
                // short and a missing one leaves an empty buffer.
                System.Threading.Thread.Sleep(200);
                byte[] response = new byte[_serialPort.BytesToRead];
                if (_serialPort.BytesToRead > 0)
                    _serialPort.Read(response, 0, response.Length);
                LogMessageToFile("ReadHoldRegister Read OK");
                crc = ModbusCRC.Get(response, 0, response.Length - 2);
                // BitConverter reads the received CRC in host byte order, which matches the
                // low-byte-first frame on little-endian machines.
                ushort crcResp = System.BitConverter.ToUInt16(response, response.Length - 2);
                if (crc != crcResp)
                    throw new Exception("Expected CRC is wrong");
                // The byte at index 2 is the data length: a reply with a count of 4 yields the 4
                // bytes starting at index 3.
                recMsg = new byte[response[2]];
                Array.Copy(response, 3, recMsg, 0, response[2]);

            }
            catch (Exception ex)
            {
                // Errors are only logged. Every failure, including no reply at all, surfaces as
                // null.
                LogMessageToFile("ReadHoldRegister " + ex.Message);
            }
            finally
            {
                if (_serialPort.IsOpen)
                    _serialPort.Close();
            }
            if (recMsg!=null)
                return recMsg;
            return null;
        }

        /// <summary>
        /// Always reads two registers and returns the second one as big-endian. Data 12 34 56 78 is
        /// reversed to 78 56 34 12, and BitConverter on a little-endian host then reads 0x5678.
        /// Exceptions from the read reach the caller.
        /// </summary>
        public ushort Measure(ushort _regAddress,
        ushort numRegisters)
        {
            byte[] measure;
            measure = ReadRTDBParameter(_regAddress, 2);
            Array.Reverse(measure);
            return BitConverter.ToUInt16(measure, 0);
        }

        private byte[] ReadRTDBParameter(ushort _regAddress,
                                           ushort numRegisters)
        {
            ModbusFunctionRHR0x03 msg0x03 = new ModbusFunctionRHR0x03();
            // The address sent is one less than the argument, so an argument of 1 goes out as 0.
            _regAddress--;
            byte[] sendmsg = msg0x03.PackQueryCRC(_regAddress, numRegisters);
            byte[] recMsg = null;
            ushort crc = ModbusCRC.Get(sendmsg, 0, sendmsg.Length - 2);
            sendmsg[sendmsg.Length - 1] = (byte)((crc >> 8) & 0xFF);
            sendmsg[sendmsg.Length - 2] = (byte)(crc & 0xFF);
            try
            {
                _serialPort.Open();
                _serialPort.Write(sendmsg, 0, sendmsg.Length);
                System.Threading.Thread.Sleep(50);
                // Waits 50 ms, then polls up to 20 more times at 50 ms each, about one second in
                // all, until the whole reply (address, function, count, data and CRC) is in.
                int iStop = 20;
                // For two registers the expected length is 5 + 4 = 9 bytes.
                while (_serialPort.BytesToRead < 5 + 2 * numRegisters)
                {
                    iStop--;
                    System.Threading.Thread.Sleep(50);
                    if (iStop == 0)
                        throw new Exception("No response from board");
                }
                byte[] response = new byte[_serialPort.BytesToRead];
                if (_serialPort.BytesToRead > 0)
                    _serialPort.Read(response, 0, response.Length);
                // Nine bytes is the size of a two-register reply.
                if (response.Length < 9)
                    throw new Exception("Wrong response from board");
                crc = ModbusCRC.Get(response, 0, response.Length - 2);
                ushort crcResp = System.BitConverter.ToUInt16(response, response.Length - 2);
                if (crc != crcResp)
                    throw new Exception("Expected CRC is wrong");
                recMsg = new byte[response[2]];
                Array.Copy(response, 3, recMsg, 0, response[2]);
 
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception that holds only the message, whether the failure
                // came from the wait, the length or CRC checks, or the port.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (_serialPort.IsOpen)
                    _serialPort.Close();
            }
            if (recMsg!=null)
                return recMsg;
            return new byte[] { 0xFF, 0xFF };
        }

        public void Close()
        {
            if(_serialPort!=null)
                _serialPort.Close();
        }

        /// <summary>
        /// Appends a timestamped line to Log_File.txt in the current directory; only the write is
        /// guarded, so an error while opening the file reaches the caller.
        /// </summary>
        public void LogMessageToFile(string msg)
        {
            if (needLog)
            {
                System.IO.StreamWriter sw = System.IO.File.AppendText("Log_File.txt");
                try
                {
                    string logLine = System.String.Format(
                        "{0:G}: {1}.", System.DateTime.Now, msg);
                    sw.WriteLine(logLine);
                }
                catch
                {
                }
                finally
                {
                    sw.Close();
                }
            }
        }
    }
}
