/*
 * Sends text or byte commands over a serial port and collects the replies, retrying when nothing
 * comes back. SerialDeviceBase owns one SerialPortWrapper, which InitializeSerial replaces and
 * Close discards; derived classes call SendCommand or SendArray and may override GetTerminator and
 * the GetResult hooks. SerialPortWrapper keeps the port settings in its own fields and applies
 * them lazily: a changed setting marks the port for reopening, and each read or write first calls
 * ReOpenPortIfNeeded, so a setting takes effect at the next I/O. Each write first discards input
 * already waiting.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;

namespace EltaNia.Modbus.Serial
{
    public class SerialDeviceBase : IDisposable
    {
        internal const int DefaultDataBits = 8;
        /// <summary>
        /// InitializeSerial parses these strings and its parity argument with Enum.Parse, so they
        /// must be member names of StopBits, Handshake and Parity; an unknown name makes Enum.Parse
        /// throw ArgumentException.
        /// </summary>
        internal const string DefaultStopBits = "One";
        internal const string DefaultHandshake = "None";
        /// <summary>
        /// In milliseconds; SendArray sleeps this long on every attempt, so with five retries an
        /// unanswered SendArray takes about five seconds before it throws.
        /// </summary>
        internal const int DefaultReadTimeout = 1000;
        internal const int DefaultWriteTimeout = 1000;

        /// <summary>
        /// CR LF, written after each command unless GetTerminator is overridden.
        /// </summary>
        private static readonly byte[] cmdTerminator = { 0x0D, 0x0A };

        /// <summary>
        /// Attempts per SendCommand or SendArray; zero or less makes both throw without sending
        /// anything.
        /// </summary>
        private int _retriesCount = 5;

        SerialPortWrapper _serial;

        protected SerialPortWrapper Serial
        {
            get
            {
                if (_serial == null)
                    throw new ApplicationException("Device is not initialized or connected properly");
                return _serial;
            }
        }

        /// <summary>
        /// The new wrapper opens nothing here: its first read or write opens the port with these
        /// settings.
        /// </summary>
        public virtual void InitializeSerial(string portName, int baudRate, string parity)
        {
            Close();
            _serial = new SerialPortWrapper();

            _serial.PortName = portName;
            _serial.BaudRate = baudRate;
            _serial.Parity = (Parity)Enum.Parse(typeof(Parity), parity);
            _serial.DataBits = DefaultDataBits;
            _serial.StopBits = (StopBits)Enum.Parse(typeof(StopBits), DefaultStopBits);
            _serial.Handshake = (Handshake)Enum.Parse(typeof(Handshake), DefaultHandshake);
            _serial.ReadTimeout = DefaultReadTimeout;
            _serial.WriteTimeout = DefaultWriteTimeout;
            // SendCommand appends GetTerminator itself, so the wrapper appends nothing.
            _serial.CommandTerminator = null;
        }

        /// <summary>
        /// After this, Serial throws until InitializeSerial builds a new wrapper.
        /// </summary>
        public virtual void Close()
        {
            if (_serial != null)
            {
                _serial.Close();
                _serial = null;
            }
        }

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
            // Each pass writes the command and terminator, then waits in ReadLine for up to
            // ReadTimeout; a timeout is swallowed and counts as no reply, so with the defaults
            // five silent passes take up to about five seconds and end in ApplicationException.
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
                    // SerialPort.ReadLine stops at its NewLine, "\n" by default, and leaves it
                    // out, so a reply ending CR LF comes back with a trailing "\r".
                    result = _serial.ReadLine();
                    if (result.Length > 0)
                    {
                        result = GetResult(result);
                        break;
                    }
                }
                catch(TimeoutException)
                {}
                // With waitForResponse false only one pass runs and counter stays positive, so an
                // unanswered command returns string.Empty instead of throwing.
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
        /// Sends command and waits for response
        /// </summary>
        protected virtual byte[] SendArray(byte[] cmd, bool waitForResponse)
        {
            byte[] result = null;
            int counter = RetriesCount;
            while (counter > 0)
            {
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
                    // ReadArray does not wait: it returns what arrived during the sleep, which may
                    // be only part of a reply, or an empty array that leads to another attempt.
                    result = _serial.ReadArray();
                    if (result.Length > 0)
                    {
                        result = GetResult(result);
                        break;
                    }
                }
                catch (TimeoutException)
                { }
                // Here an attempt that got nothing returns that empty array instead of throwing.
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
        /// Hooks for derived classes to turn a raw reply into the result; they run only on
        /// non-empty replies.
        /// </summary>
        protected virtual string GetResult(string input)
        {
            return input;
        }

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

    public class SerialPortWrapper
    {
        private SerialPort _serialPort = new SerialPort();

        /// <summary>
        /// Starts true so the first I/O call opens the port; each setter below sets it again when
        /// its value changes.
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

        /// <summary>
        /// Raised with a text message each time ReOpenPortIfNeeded opens the port.
        /// </summary>
        public event CustomEventHandler CustomEvent;

        public SerialPortWrapper() 
        { }

        /// <summary>
        /// Appended by WriteCmd after the text; SerialDeviceBase sets it to null.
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
        
        private void FlushIn()
        {
            _serialPort.ReadExisting();
        }

        public void Flush()
        {
            FlushIn();
        }

        /// <summary>
        /// Encoding.ASCII gives one byte per character, so text.Length is the byte count;
        /// characters outside ASCII are sent as '?'.
        /// </summary>
        public void WriteCmd(String text)
        {
            ReOpenPortIfNeeded();

            Flush();

            byte[] bytes = Encoding.ASCII.GetBytes(text);
            _serialPort.Write(bytes, 0, text.Length);
            if (CommandTerminator != null)
            {
                WriteArray(CommandTerminator);
            }
        }

        /// <summary>
        /// SendCommand and SendArray write the command and the terminator in separate calls, so
        /// pending input is dropped before each of them.
        /// </summary>
        public void WriteArray(byte[] data)
        {
            ReOpenPortIfNeeded();

            Flush();

            _serialPort.Write(data, 0, data.Length);
        }

        public String ReadLine()
        {
            ReOpenPortIfNeeded();

            return _serialPort.ReadLine();
        }

        /// <summary>
        /// Sized by the bytes buffered at this moment, so it never blocks; bytes arriving later are
        /// left for the next read.
        /// </summary>
        public Byte[] ReadArray()
        {
            ReOpenPortIfNeeded();
            Byte[] result = new Byte[_serialPort.BytesToRead];
            if (_serialPort.BytesToRead > 0)
            {
                _serialPort.Read(result, 0, result.Length);
            }
            return result;
        }
        //Заточка под RS485
        public Byte[] ReadArrayRs485(int count)
        {
            ReOpenPortIfNeeded();

            // SerialPort.Read waits until at least one byte is there or ReadTimeout runs out, and
            // may return fewer than count; the copy trims the reply, so count 8 with 3 bytes read
            // gives a 3-byte array.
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

        public int ReadArray(byte[] buffer, int offset, int count)
        {
            ReOpenPortIfNeeded();

            return _serialPort.Read(buffer, offset, count);
        }       

        /// <summary>
        /// isReopenPort is left as it is; a later I/O call reopens the port through the IsOpen
        /// check in ReOpenPortIfNeeded.
        /// </summary>
        public void Close()
        {
            if (_serialPort != null)
                _serialPort.Close();
        }

        /// <summary>
        /// A pending settings change closes the port, copies every stored setting onto it and opens
        /// it; otherwise a port closed meanwhile is just opened again. If SerialPort.Open throws,
        /// isReopenPort stays true and the next call tries again.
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
                isReopenPort = false;
            }
            if (!_serialPort.IsOpen)
            {
                SendCustomEvent("Port is closed: openning");
                _serialPort.Open();
            }
        }

        #region CustomEvent Handling
        private void SendCustomEvent(string text)
        {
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
