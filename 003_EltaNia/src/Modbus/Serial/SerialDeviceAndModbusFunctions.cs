using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;

namespace EltaNia.Modbus.Serial
{
    /// <summary>
    /// Base for serial devices. It owns one SerialPortWrapper. Close and Dispose release it, and
    /// InitializeSerial replaces it.
    /// </summary>
    public class SerialDeviceBase : IDisposable
    {
        internal const int DefaultDataBits = 8;
        internal const string DefaultStopBits = "One";
        internal const string DefaultHandshake = "None";
        internal const int DefaultReadTimeout = 1000;
        internal const int DefaultWriteTimeout = 1000;

        private static readonly byte[] cmdTerminator = { 0x0D, 0x0A };

        private int _retriesCount = 5;

        SerialPortWrapper _serial;

        /// <summary>
        /// Throws instead of returning null, so derived classes fail with a readable message before
        /// InitializeSerial has run.
        /// </summary>
        protected SerialPortWrapper Serial
        {
            get
            {
                if (_serial == null)
                    throw new ApplicationException("Device is not initialized or connected properly");
                return _serial;
            }
        }

        public virtual void InitializeSerial(string portName, int baudRate, string parity)
        {
            // Closes the previous port first so its handle is released before a new wrapper opens
            // the same port name. Otherwise the second Open can be refused while the old one is
            // still held.
            Close();
            _serial = new SerialPortWrapper();

            _serial.PortName = portName;
            _serial.BaudRate = baudRate;
            // Enum.Parse throws ArgumentException for a name that is not a Parity member, for
            // example "none" instead of "None", because the match is case-sensitive.
            _serial.Parity = (Parity)Enum.Parse(typeof(Parity), parity);
            _serial.DataBits = DefaultDataBits;
            _serial.StopBits = (StopBits)Enum.Parse(typeof(StopBits), DefaultStopBits);
            _serial.Handshake = (Handshake)Enum.Parse(typeof(Handshake), DefaultHandshake);
            _serial.ReadTimeout = DefaultReadTimeout;
            _serial.WriteTimeout = DefaultWriteTimeout;
            // SendCommand appends GetTerminator itself, so the wrapper appends nothing.
            _serial.CommandTerminator = null;
        }

        public virtual void Close()
        {
            if (_serial != null)
            {
                _serial.Close();
                _serial = null;
            }
        }

        /// <summary>
        /// The number of send attempts per command. A value of zero or less means the loops in
        /// SendCommand and SendArray never run, so they throw "not responding" without sending
        /// anything.
        /// </summary>
        public int RetriesCount {
            get {
                return _retriesCount;
            }
            set {
                _retriesCount = value;
            }
        }

        /// <summary>
        /// Returning null from an override sends commands with no trailing bytes.
        /// </summary>
        protected virtual byte[] GetTerminator() {
            return cmdTerminator;
        }

        /// <summary>
        /// Sends command and waits for response
        /// </summary>
        protected virtual string SendCommand(string cmd, bool waitForResponse)
        {
            string result = string.Empty;
            // Each attempt that gets a timeout or an empty line uses up one count. Only a
            // non-empty reply, or a call with waitForResponse false, leaves the loop early.
            int counter = RetriesCount;
            while (counter > 0)
            {
                _serial.WriteCmd(cmd);
                if (GetTerminator() != null)
                {
                    _serial.WriteArray(GetTerminator());
                }
                try
                {
                    result = _serial.ReadLine();
                    // An empty line counts as no answer and is retried, like a timeout.
                    if (result.Length > 0)
                    {
                        result = GetResult(result);
                        break;
                    }
                }
                catch(TimeoutException)
                {}
                // Without waiting, one attempt is made and the counter stays above zero. The
                // method then returns whatever was read, which can be an empty string, and does
                // not throw.
                if (!waitForResponse)
                {
                    break;
                }
                counter--;
            }
            // The counter reaches zero only when every attempt failed while waitForResponse was
            // true.
            if (counter <= 0)
            {
                throw new ApplicationException("Device not responding on request sequence");
            }
            return result;
        }

        /// <summary>
        /// Sends command and waits for response
        /// </summary>
        protected virtual byte[] SendArray(byte[] cmd, bool waitForResponse)
        {
            byte[] result = null;
            // Same retry rules as SendCommand, but for raw bytes.
            int counter = RetriesCount;
            while (counter > 0)
            {
                // ReadArray never blocks, so this drain costs nothing when the buffer is empty.
                _serial.ReadArray(); // Очистка буфера чтения, т.к он мог быть залит при ошибочных чтениях на предыдущих попытках запроса
                _serial.WriteArray(cmd);
                if (GetTerminator() != null)
                {
                    _serial.WriteArray(GetTerminator());
                }
                try
                {
                    // Задержка, уменьшаем наводки на линии. 
                    Thread.Sleep(_serial.ReadTimeout);
                    // Only what arrived during the sleep is returned. Bytes that come later are
                    // dropped by the drain at the start of the next call.
                    result = _serial.ReadArray();
                    // A zero-length array means nothing arrived, and the request is repeated.
                    if (result.Length > 0)
                    {
                        result = GetResult(result);
                        break;
                    }
                }
                catch (TimeoutException)
                { }
                if (!waitForResponse)
                {
                    break;
                }
                counter--;
            }
            if (counter <= 0)
            {
                throw new ApplicationException("Device not responding on request sequence");
            }
            return result;
        }

        /// <summary>
        /// Hook for derived devices to strip or check a text reply. The base version returns it
        /// unchanged.
        /// </summary>
        protected virtual string GetResult(string input)
        {
            return input;
        }

        /// <summary>
        /// Hook for derived devices to strip or check a byte reply before it is returned.
        /// </summary>
        protected virtual byte[] GetResult(byte[] input)
        {
            return input;
        }

        /// <summary>
        /// Closes connection and release resources
        /// </summary>
        public virtual void Dispose()
        {
          Close();
        }
    }
}
namespace EltaNia.Modbus.Serial
{
    public static class SerialPortHelper
    {
        public static string[] GetPortNames()
        {
            return System.IO.Ports.SerialPort.GetPortNames();
        }
    }

    /// <summary>
    /// Holds the port settings separately and applies them to the SerialPort lazily, on the next
    /// I/O call after any of them changes.
    /// </summary>
    public class SerialPortWrapper
    {
        private SerialPort _serialPort = new SerialPort();

        /// <summary>
        /// Starts as true so the first read or write applies every setting and opens the port.
        /// </summary>
        private bool isReopenPort = true;

        private string _portName = "COM1";
        private int _baudRate = 9600;
        private Parity _parity;
        private int _dataBits = 8;
        private StopBits _stopBits = StopBits.One;
        private Handshake _handshake;

        private int _readTimeout = 500;
        private int _writeTimeout = 500;

        public event CustomEventHandler CustomEvent;

        public SerialPortWrapper() 
        { }

        /// <summary>
        /// Bytes appended by WriteCmd after each text command. Set it to null to send the text
        /// alone.
        /// </summary>
        private byte[] _cmdTerminator = { 0x0D, 0x0A };
        public byte[] CommandTerminator
        {
            get { return _cmdTerminator; }
            set { _cmdTerminator = value; }
        }

        #region Properties

        public String PortName
        {
            set
            {
                // Only a real change forces a reopen. Setting the same value again keeps the open
                // port and its buffers.
                if (_portName != value)
                    isReopenPort = true;
                _portName = value;
            }
            get { return _portName; }
        }

        public int BaudRate
        {
            set { if (_baudRate != value) isReopenPort = true; _baudRate = value; }
            get { return _baudRate; }
        }

        public Parity Parity
        {
            set { if (_parity != value) isReopenPort = true; _parity = value; }
            get { return _parity; }
        }

        public int DataBits
        {
            set { if (_dataBits != value) isReopenPort = true; _dataBits = value; }
            get { return _dataBits; }
        }

        public StopBits StopBits
        {
            set { if (_stopBits != value) isReopenPort = true; _stopBits = value; }
            get { return _stopBits; }
        }

        public Handshake Handshake
        {
            set { if (_handshake != value) isReopenPort = true; _handshake = value; }
            get { return _handshake; }
        }

        public int ReadTimeout
        {
            set { if (_readTimeout != value) isReopenPort = true; _readTimeout = value; }
            get { return _readTimeout; }
        }

        public int WriteTimeout
        {
            set { if (_writeTimeout != value) isReopenPort = true; _writeTimeout = value; }
            get { return _writeTimeout; }
        }
        #endregion Properties
        
        /// <summary>
        /// Drops everything already received, so the next read sees only the reply to what is
        /// written next.
        /// </summary>
        private void FlushIn()
        {
            _serialPort.ReadExisting();
        }

        public void Flush()
        {
            FlushIn();
        }

        /// <summary>
        /// Reopens if needed, clears stale input, then sends the text and its terminator.
        /// </summary>
        public void WriteCmd(String text)
        {
            ReOpenPortIfNeeded();

            Flush();

            // Characters outside ASCII are encoded as '?', one byte each.
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            _serialPort.Write(bytes, 0, text.Length);
            if (CommandTerminator != null)
            {
                WriteArray(CommandTerminator);
            }
        }

        /// <summary>
        /// Every call clears the input buffer first. Bytes received between two consecutive writes
        /// are lost.
        /// </summary>
        public void WriteArray(byte[] data)
        {
            ReOpenPortIfNeeded();

            Flush();

            _serialPort.Write(data, 0, data.Length);
        }

        /// <summary>
        /// Blocks until the port's NewLine arrives, or throws TimeoutException after ReadTimeout.
        /// </summary>
        public String ReadLine()
        {
            ReOpenPortIfNeeded();

            return _serialPort.ReadLine();
        }

        /// <summary>
        /// Returns whatever is buffered right now, and a zero-length array when nothing is.
        /// </summary>
        public Byte[] ReadArray()
        {
            ReOpenPortIfNeeded();
            Byte[] ByteArray = new Byte[_serialPort.BytesToRead];
            if (_serialPort.BytesToRead > 0)
            {
                _serialPort.Read(ByteArray, 0, ByteArray.Length);
            }
            return ByteArray;
        }
        //Заточка под RS485
        public Byte[] ReadArrayRs485(int count)
        {
            ReOpenPortIfNeeded();

            Byte[] data = new byte[count];
            int bytesRead = _serialPort.Read(data, 0, count);
            Byte[] result = new byte[bytesRead];
            Array.Copy(data, result, bytesRead); 
            return result;
        }

        public int BytesToRead
        {
            get
            {
                ReOpenPortIfNeeded();

                return _serialPort.BytesToRead;
            }
        }

        /// <summary>
        /// Like SerialPort.Read, this can return fewer than count bytes.
        /// </summary>
        public int ReadArray(byte[] buffer, int offset, int count)
        {
            ReOpenPortIfNeeded();

            return _serialPort.Read(buffer, offset, count);
        }       

        public void Close()
        {
            if (_serialPort != null)
                _serialPort.Close();
        }

        /// <summary>
        /// Applies all stored settings with the port closed, because some of them are only taken at
        /// Open.
        /// </summary>
        private void ReOpenPortIfNeeded()
        {
            if (isReopenPort)
            {
                if (_serialPort.IsOpen)
                    _serialPort.Close();

                _serialPort.PortName = _portName;
                _serialPort.BaudRate = _baudRate;
                _serialPort.Parity = _parity;
                _serialPort.DataBits = _dataBits;
                _serialPort.StopBits = _stopBits;
                _serialPort.Handshake = _handshake;
                _serialPort.ReadTimeout = _readTimeout;
                _serialPort.WriteTimeout = _writeTimeout;

                SendCustomEvent(String.Format("Reopenning port. Name: {0}, Parity: {1}, DataBits: {2}, StopBits: {3}, Handshake: {4}, ReadTimeout: {5}, WriteTimeout: {6}",
                    _serialPort.PortName, _serialPort.Parity, _serialPort.DataBits, _serialPort.StopBits, _serialPort.Handshake, _serialPort.ReadTimeout, _serialPort.WriteTimeout));
                _serialPort.Open();
                // The flag is cleared only after Open succeeds. A failed Open therefore repeats
                // the full reconfigure on the next call.
                isReopenPort = false;
            }
            // Reopens a port left closed by Close without changing its settings.
            if (!_serialPort.IsOpen)
            {
                SendCustomEvent("Port is closed: openning");
                _serialPort.Open();
            }
        }

        #region CustomEvent Handling
        private void SendCustomEvent(string text)
        {
            // Without subscribers, the messages are discarded.
            if (CustomEvent != null)
            {
                CustomEventArgs args = new CustomEventArgs();
                args.Message = text;
                CustomEvent(this, args);
            }
        }

        public class CustomEventArgs : EventArgs
        {
            public string Message { get; set; }
        }

        public delegate void CustomEventHandler(object sender, CustomEventArgs e);

        #endregion
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Base for display types. ToString lists the public fields by reflection.
    /// </summary>
    [Serializable]
    public class DisplayStructuresBase
    {
        public override string ToString()
        {
            string s = "";
            // Only public fields are listed, not properties. Their order follows reflection, which
            // is not guaranteed to match declaration order.
            System.Reflection.FieldInfo[] f = this.GetType().GetFields();
            for (int i = 0; i < f.Length; i++)
            {
                s += string.Format("{0}:{1}", f[i].Name, f[i].GetValue(this));
                if (i + 1 < f.Length) s += ", ";
            }
            // The doubled braces print literal braces. For a type Foo with fields A=1 and B=2, the
            // output is "Type:Foo{A:1, B:2}".
            return string.Format("Type:{0}{{{1}}}", GetType().Name, s);
        }
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Common frame fields. Each subclass sets the function code and builds frames in big-endian
    /// byte order.
    /// </summary>
    public abstract class ModBusFunctionBase
    {
        protected byte slaveAddress;
        protected byte numFunction;
        public byte[] QueryBuffer;

        protected int queryLength;
        protected int responseLength;
        protected byte byteCount;

        public byte SlaveAddress
        {
            get { return slaveAddress; }
            set { slaveAddress = value; }
        }

        public byte NumFunction
        {
            get { return numFunction; }
            set { numFunction = value; }
        }

        /// <summary>
        /// Custom ModBus query length
        /// </summary>
        public int QueryLength
        {
            get { return queryLength; }
        }

        public int ResponseLength
        {
            get { return responseLength; }
        }

        public byte ByteCount
        {
            get { return byteCount; }
            set { byteCount = value; }
        }

        public ModBusFunctionBase()
        {
            // Address 1 is the board's. Address 0 is the protocol's broadcast address, to which
            // slaves do not reply.
            slaveAddress = 0x01;
        }
    }
    /// <summary>
    /// Function 0x03 - Read holding register
    /// </summary>
    public sealed class ModbusFunctionRHR0x03 : ModBusFunctionBase
    {
        private ushort startRegister;
        private ushort noPoints;

        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoPoints
        {
            get { return noPoints; }
            set { noPoints = value; }
        }

        public ModbusFunctionRHR0x03()
        {
            NumFunction = 0x03;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort _startRegister, ushort _noPoints)
        {
            startRegister = _startRegister;
            noPoints = _noPoints;
            // Six bytes whatever the point count.
            QueryBuffer = new byte[6];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            // The array is freshly zeroed, so |= stores the low byte just as = would. A start
            // register of 0x1234 is sent as 0x12, 0x34.
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(noPoints >> 8);
            QueryBuffer[5] |= (byte)(noPoints & 0xFF);
            
            return QueryBuffer;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQueryCRC(ushort _startRegister, ushort _noPoints)
        {
            startRegister = _startRegister;
            noPoints = _noPoints;
            // Six frame bytes plus two zero bytes left for a CRC that this method does not
            // compute.
            QueryBuffer = new byte[(6) + 2];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(noPoints >> 8);
            QueryBuffer[5] |= (byte)(noPoints & 0xFF);
            return QueryBuffer;
        }

        /// <summary>
        /// Summary response check
        /// </summary>
        public byte[] UnPackResponse(byte[] _response)
        {
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // Byte 2 is the payload length. The register values follow from byte 3 as big-endian
            // pairs. If the reply is shorter than 3 + count, Array.Copy throws.
            byteCount = _response[2];
            byte[] R = new byte[byteCount];
            Array.Copy(_response, 3, R, 0, byteCount);
            return R;
        }
    }
    /// <summary>
    /// Function 0x10 - Write multiple register
    /// </summary>
    public sealed class ModbusFunctionPMR0x10 : ModBusFunctionBase
    {
        private ushort startRegister, noRegisters;
        
        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoRegisters
        {
            get { return noRegisters; }
            set { noRegisters = value; }
        }

        public ModbusFunctionPMR0x10()
        {
            numFunction = 0x10;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort _startRegister, ushort _noRegisters, byte[] _data)
        {
            startRegister = _startRegister;
            noRegisters = _noRegisters;
            // The cast keeps only the low 8 bits. Data of 256 bytes or more gives a wrong count,
            // and the copy then takes only that many bytes.
            byteCount = (byte)_data.Length;
            // Seven header bytes plus the data. Two registers with 4 data bytes make an 11-byte
            // frame.
            QueryBuffer = new byte[byteCount + 7];

            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(_noRegisters >> 8);
            QueryBuffer[5] |= (byte)(_noRegisters & 0xFF);
            QueryBuffer[6] = byteCount;
            Array.Copy(_data, 0, QueryBuffer, 7, byteCount);
            return QueryBuffer;
        }

        public byte[] PackQueryCRC(ushort _startRegister, ushort _noRegisters, byte[] _data)
        {
            startRegister = _startRegister;
            noRegisters = _noRegisters;
            byteCount = (byte)_data.Length;
            // The same frame with two trailing zero bytes reserved for a CRC.
            QueryBuffer = new byte[byteCount + 7 + 2];

            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(_noRegisters >> 8);
            QueryBuffer[5] |= (byte)(_noRegisters & 0xFF);
            QueryBuffer[6] = byteCount;
            Array.Copy(_data, 0, QueryBuffer, 7, byteCount);
            return QueryBuffer;
        }

        /// <summary>
        /// Summary response check
        /// </summary>
        public void UnPackResponse(byte[] _response)
        {
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // Only the address, the function and the echoed start register are checked. The echoed
            // register quantity in bytes 4 and 5 is not compared.
            if ((startRegister & 0xFF) != _response[3]) throw new System.Exception("The response contains the value start register is different from the expected.");
            if (((startRegister >> 8) & 0xFF) != _response[2]) throw new System.Exception("The response contains the value start register is different from the expected.");
        }
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Function 0x04 - Read input register
    /// </summary>
    public sealed class ModbusFunctionRIR0x04 : ModBusFunctionBase
    {
        private ushort startRegister;
        private ushort noPoints;

        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoPoints
        {
            get { return noPoints; }
            set { noPoints = value; }
        }

        public ModbusFunctionRIR0x04()
        {
            numFunction = 0x04;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort _startRegister, ushort _noPoints)
        {
            startRegister = _startRegister;
            noPoints = _noPoints;
            // The same layout and size rule as the 0x03 query.
            QueryBuffer = new byte[6];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(noPoints >> 8);
            QueryBuffer[5] |= (byte)(noPoints & 0xFF);
            return QueryBuffer;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQueryCRC(ushort _startRegister, ushort _noPoints)
        {
            startRegister = _startRegister;
            noPoints = _noPoints;
            // Eight bytes, the last two zero and reserved for a CRC.
            QueryBuffer= new byte[(6) + 2];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = (byte)(startRegister >> 8);
            QueryBuffer[3] |= (byte)(startRegister & 0xFF);
            QueryBuffer[4] = (byte)(noPoints >> 8);
            QueryBuffer[5] |= (byte)(noPoints & 0xFF);
            return QueryBuffer;
        }
 
        /// <summary>
        /// Summary response check
        /// </summary>
        public byte[] UnPackResponse(byte[] _response)
        {
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // Byte 2 gives the payload length, counted from byte 3.
            byteCount = _response[2];
            byte[] R =new byte[byteCount];
            Array.Copy(_response, 3, R, 0, byteCount);
            return R;
        }
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Function 0x14 - Read file record
    /// </summary>
    public sealed class ModbusFunctionRFR0x14 : ModBusFunctionBase
    {
        private ushort startRegister;
        private ushort noPoints;

        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoPoints
        {
            get { return noPoints; }
            set { noPoints = value; }
        }

        public ModbusFunctionRFR0x14()
        {
            numFunction = 0x14;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort FileNumber, ushort RecordNumber, ushort RecordLength)
        {
            QueryBuffer = new byte[9];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = 6;
            QueryBuffer[3] = (byte)(FileNumber >> 8);
            QueryBuffer[4] |= (byte)(FileNumber & 0xFF);
            QueryBuffer[5] = (byte)(RecordNumber >> 8);
            QueryBuffer[6] |= (byte)(RecordNumber & 0xFF);
            QueryBuffer[7] = (byte)(RecordLength >> 8);
            QueryBuffer[8] |= (byte)(RecordLength & 0xFF);
            return QueryBuffer;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQueryCRC(ushort FileNumber, ushort RecordNumber, ushort RecordLength)
        {
            // The same 9 bytes followed by two zero bytes reserved for a CRC.
            QueryBuffer = new byte[9+2];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            QueryBuffer[2] = 6;
            QueryBuffer[3] = (byte)(FileNumber >> 8);
            QueryBuffer[4] |= (byte)(FileNumber & 0xFF);
            QueryBuffer[5] = (byte)(RecordNumber >> 8);
            QueryBuffer[6] |= (byte)(RecordNumber & 0xFF);
            QueryBuffer[7] = (byte)(RecordLength >> 8);
            QueryBuffer[8] |= (byte)(RecordLength & 0xFF);
            return QueryBuffer;
        }

        /// <summary>
        /// Summary response check
        /// </summary>
        public byte[] UnPackResponse(byte[] _response)
        {// 01 14 08 06 00 00 7C CB 00 00 44 00 CE 7A
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // Returns the bytes after the length byte. That is sub-response framing plus record
            // data, not bare values.
            byteCount = _response[2];
            byte[] R = new byte[byteCount];
            Array.Copy(_response, 3, R, 0, byteCount);
            return R;
        }
    }
}
namespace EltaNia.Modbus.Modbus
{
    /// <summary>
    /// Function 0x15 - Write file record
    /// </summary>
    public sealed class ModbusFunctionWFR0x15 : ModBusFunctionBase
    {
        private ushort startRegister;
        private ushort noPoints;

        public ushort StartRegister
        {
            get { return startRegister; }
            set { startRegister = value; }
        }

        public ushort NoPoints
        {
            get { return noPoints; }
            set { noPoints = value; }
        }

        public ModbusFunctionWFR0x15()
        {
            numFunction = 0x15;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQuery(ushort FileNumber, ushort RecordNumber, ushort RecordLength, byte[] data)
        {
            QueryBuffer = new byte[10 + data.Length];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            // The length byte covers everything after itself. The cast keeps only the low 8 bits
            // if data is longer than 248 bytes.
            QueryBuffer[2] = (byte)(7 + data.Length); 
            // Byte 3 is the reference type field placed before the file number.
            QueryBuffer[3] = 6;

            QueryBuffer[4] = (byte)(FileNumber >> 8);
            QueryBuffer[5] |= (byte)(FileNumber & 0xFF);
            QueryBuffer[6] = (byte)(RecordNumber >> 8);
            QueryBuffer[7] |= (byte)(RecordNumber & 0xFF);
            QueryBuffer[8] = (byte)(RecordLength >> 8);
            QueryBuffer[9] |= (byte)(RecordLength & 0xFF);
            Array.Copy(data, 0, QueryBuffer, 10, data.Length);
            return QueryBuffer;
        }

        /// <summary>
        /// Form the request message
        /// </summary>
        public byte[] PackQueryCRC(ushort FileNumber, ushort RecordNumber, ushort RecordLength, byte[] data)
        {
            QueryBuffer = new byte[10 + data.Length + 2];
            QueryBuffer[0] = slaveAddress;
            QueryBuffer[1] = numFunction;
            // Here the length byte is 7 + data.Length. For 4 data bytes, the frame is 16 bytes
            // long and byte 2 is 11.
            QueryBuffer[2] = (byte)(9 + data.Length-2);
            QueryBuffer[3] = 6;

            QueryBuffer[4] = (byte)(FileNumber >> 8);
            QueryBuffer[5] |= (byte)(FileNumber & 0xFF);
            QueryBuffer[6] = (byte)(RecordNumber >> 8);
            QueryBuffer[7] |= (byte)(RecordNumber & 0xFF);
            // Turns a byte length into a register count. For example, 8 becomes 4, and an odd
            // value rounds down.
            RecordLength = (ushort)(RecordLength / 2);
            QueryBuffer[8] = (byte)(RecordLength >> 8);
            QueryBuffer[9] |= (byte)(RecordLength & 0xFF);
            
            Array.Copy(data, 0, QueryBuffer, 10, data.Length);
            return QueryBuffer;
        }

        /// <summary>
        /// Summary response check
        /// </summary>
        public byte[] UnPackResponse(byte[] _response)
        {
            if (slaveAddress != _response[0]) throw new System.Exception("The response contains the value slave address is different from the expected.");
            if (numFunction != _response[1]) throw new System.Exception("The response contains the value function number is different from the expected.");
            // The reply echoes the request. The bytes after its length byte are returned unparsed.
            byteCount = _response[2];
            byte[] R = new byte[byteCount];
            Array.Copy(_response, 3, R, 0, byteCount);
            return R;
        }
    }
}
