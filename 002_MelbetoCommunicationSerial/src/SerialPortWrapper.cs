using System;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Text;
using Melbeto.Communication.Core;

namespace Melbeto.Communication.Serial
{
    /// <summary>
    /// Type-safe encapsulation of a serial port.
    /// Reopens port when setter parameters have been changed.
    /// It handles state StateChanged events and sets serial port state properly.
    /// </summary>
    public sealed class SerialPortWrapper : ISerialPortWrapper
    {
        #region Class Data

        /// <summary>
        /// Created once in the constructor and replaced only by ForcedReset, so it is never null
        /// during normal calls.
        /// </summary>
        SerialPort serialPort = null;

        /// <summary>
        /// Starts true so the first open applies the stored settings. It is set again by any
        /// changed setting or any Error state.
        /// </summary>
        bool isReopenPort = true;
        string portName = "COM1";
        int baudRate = 9600;
        Parity parity = Parity.None;
        int dataBits = 8;
        StopBits stopBits = StopBits.One;
        Handshake handshake = Handshake.None;
        int readTimeout = 500;
        int writeTimeout = 500;
        /// <summary>
        /// Default terminator is carriage return followed by line feed (13, 10), sent after each
        /// WriteCmd.
        /// </summary>
        byte[] commandTerminator = new byte[] { 13,10 };

        #endregion  Class Data

        #region Constructor

        public SerialPortWrapper()
        {
            serialPort = new SerialPort();
        }

        #endregion

        #region Event

        /// <summary>
        /// Handlers attach to the current SerialPort instance, so they stay bound to the object
        /// that existed when they were added.
        /// </summary>
        public event SerialDataReceivedEventHandler DataReceived
        {
            add
            {
                serialPort.DataReceived += value;
            }
            remove
            {
                serialPort.DataReceived -= value;
            }
        }

        #endregion Event

        #region Properties and Functions


        /// <summary>
        /// Drops the current SerialPort and builds a fresh one. The next I/O call then reopens it
        /// with the stored settings. Any failure while closing is swallowed so the reset always
        /// completes.
        /// </summary>
        public void ForcedReset()
        {
            try
            {
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Close();
                }
                serialPort = new SerialPort();
                isReopenPort = true;
            }
            catch { }
        }
        /// <summary>
        /// Gets or sets the port's communications port, including but not limited to all available COM ports.
        /// </summary>
        public string PortName
        {
            get
            {
                return portName;
            }
            set
            {
                // Only a real change marks the port for reopening. Assigning the same value again
                // leaves an open port untouched.
                if (portName != value)
                {
                    isReopenPort = true;
                }

                portName = value;
            }
        }

        /// <summary>
        /// Gets or sets the serial baud rate.
        /// </summary>
        public int BaudRate
        {
            get
            {
                return baudRate;
            }
            set
            {
                if (baudRate != value)
                {
                    isReopenPort = true;
                }

                baudRate = value;
            }
        }

        /// <summary>
        /// Gets or sets the parity-checking protocol.
        /// </summary>
        public Parity Parity
        {
            get
            {
                return parity;
            }
            set
            {
                if (parity != value)
                {
                    isReopenPort = true;
                }

                parity = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard length of data bits per byte.
        /// </summary>
        public int DataBits
        {
            get
            {
                return dataBits;
            }
            set
            {
                if (dataBits != value)
                {
                    isReopenPort = true;
                }

                dataBits = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard number of stopbits per byte.
        /// </summary>
        public StopBits StopBits
        {
            get
            {
                return stopBits;
            }
            set
            {
                if (stopBits != value)
                {
                    isReopenPort = true;
                }

                stopBits = value;
            }
        }

        /// <summary>
        /// Gets or sets the handshaking protocol for serial port transmission of data.
        /// </summary>
        public Handshake Handshake
        {
            get
            {
                return handshake;
            }
            set
            {
                if (handshake != value)
                {
                    isReopenPort = true;
                }

                handshake = value;
            }
        }

        /// <summary>
        /// Gets or sets the portread time-out value, in milliseconds.
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return readTimeout;
            }
            // Timeouts also force a reopen because ReOpenPortIfNeeded is the only place they are
            // copied to the SerialPort.
            set
            {
                if (readTimeout != value)
                {
                    isReopenPort = true;
                }

                readTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the port write time-out value, in milliseconds.
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return writeTimeout;
            }
            set
            {
                if (writeTimeout != value)
                {
                    isReopenPort = true;
                }

                writeTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the command terminator.
        /// </summary>
        public byte[] CommandTerminator
        {
            get
            {
                return commandTerminator;
            }
            // No reopen flag here: the terminator is written per command, not configured on the
            // port.
            set
            {
                commandTerminator = value;
            }
        }

        /// <summary>
        /// Reading and discarding pending input keeps replies to earlier commands from being
        /// mistaken for the answer to the next one.
        /// </summary>
        void FlushIn()
        {
            try
            {
                serialPort.ReadExisting();
            }
            catch
            {
                // Raising Error marks the port for reopening before the exception propagates to
                // the caller.
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }
        /// <summary>
        /// Discards the data waiting in the receive buffer.
        /// </summary>
        public void Flush()
        {
            FlushIn();
        }

        /// <summary>
        /// Writes command adn command terminator to the serial port.
        /// </summary>
        /// <param name="text">String to write.</param>
        public void WriteCmd(string text)
        {
            // The port must be open before Flush, since reading from a closed port throws.
            ReOpenPortIfNeeded();

            Flush();

            byte[] data = Encoding.ASCII.GetBytes(text);

            try
            {
                serialPort.Write(data, 0, data.Length);
            }
            catch
            {
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }

            // A null terminator sends the command text alone. An empty array writes nothing extra.
            if (CommandTerminator != null)
            {
                // WriteArray flushes the input again. Any bytes that arrived between the command
                // text and the terminator are discarded.
                WriteArray(CommandTerminator);
            }
        }

        /// <summary>
        /// Writes data buffers to the serial port.
        /// </summary>
        /// <param name="data">Data buffer to write.</param>
        public void WriteArray(byte[] data)
        {
            ReOpenPortIfNeeded();

            // Every write starts with an empty receive buffer, so a following read sees only the
            // response.
            Flush();
            try
            {
                serialPort.Write(data, 0, data.Length);
            }
            catch (Exception)
            {
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        /// <summary>
        /// Reads a string from the port buffer.
        /// </summary>
        /// <returns>User data.</returns>
        public string ReadLine()
        {
            ReOpenPortIfNeeded();
            
            try
            {
                // Blocks until the port's NewLine sequence arrives or ReadTimeout expires. A
                // timeout raises Error and rethrows.
                return serialPort.ReadLine();
            }
            catch (Exception)
            {
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        /// <summary>
        /// Reads a byte from the port buffer.
        /// </summary>
        /// <returns>User data.</returns>
        public int ReadByteFromBuffer()
        {
            try
            {
                // Unlike the other reads, this does not reopen the port first, so it relies on an
                // earlier call having opened it.
                return serialPort.ReadByte();                
            }
            catch (Exception)
            {
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        /// <summary>
        /// Reads data from the port buffer.
        /// </summary>
        /// <returns>User data.</returns>
        public byte[] ReadArray()
        {
            ReOpenPortIfNeeded();
            try
            {
                // Reads only what is already buffered and does not wait. With nothing pending it
                // returns an empty array, not null.
                int count = serialPort.BytesToRead;
                byte[] result = new byte[count];
                if (count > 0)
                {
                    serialPort.Read(result, 0, count);
                }
                return result;
            }
            catch (Exception)
            {
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        /// <summary>
        /// Waits up to ReadTimeout for at least one byte, then returns only the bytes actually
        /// received, which may be fewer than count. For example, count 8 with 3 bytes arriving
        /// returns a 3-byte array.
        /// </summary>
        public byte[] ReadArrayRs485(int count)
        {
            ReOpenPortIfNeeded();
            try
            {
                byte[] buffer = new byte[count];
                int returnedCount = serialPort.Read(buffer, 0, count);
                byte[] result = new byte[returnedCount];
                Array.Copy(buffer, result, returnedCount);
                return result;
            }
            catch (Exception)
            {
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        /// <summary>
        /// Reading this property may open or reopen the port as a side effect.
        /// </summary>
        public int BytesToRead
        {
            get
            {
                ReOpenPortIfNeeded();
                try
                {
                    return serialPort.BytesToRead;
                }
                catch (Exception)
                {
                    RaiseStateChanged(HardwarePeripheryState.Error);
                    throw;
                }
            }
        }

        /// <param name="buffer">The buffer to read into.</param>
        /// <param name="offset">The byte offset in buffer at which to begin writing.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>The data user requested.</returns>
        public int ReadArray(byte[] buffer, int offset, int count)
        {
            ReOpenPortIfNeeded();
            try
            {
                // Returns the number of bytes actually read, which can be less than count.
                return serialPort.Read(buffer, offset, count);
            }
            catch (Exception)
            {
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        /// <summary>
        /// Opens port.
        /// Only port params has changed or port has been closed before.
        /// </summary>
        public void Open()
        {
            ReOpenPortIfNeeded();
        }

        /// <summary>
        /// In any case it closes port.
        /// </summary>
        public void Close()
        {
            // Closes without raising a Close state. Only a reopen inside ReOpenPortIfNeeded
            // reports Close.
            if (serialPort != null)
            {
                CloseWithControl();
            }
        }

        /// <summary>
        /// Gets a value indicating the open or closed status of the SerialPort object.
        /// </summary>
        /// <returns>A input that is true if the serial port is open; otherwise, false.</returns>
        public bool IsOpen
        {
            // Reports the current SerialPort state and does not open the port.
            get { return serialPort.IsOpen; }
        }

        /// <summary>
        /// Writes data buffers to the serial port.
        /// </summary>
        /// <param name="data">Data buffer to write.</param>
        public void Write(byte[] data)
        {
            WriteArray(data);
        }

        /// <summary>
        /// Reads data from the port.
        /// </summary>
        public byte[] Read()
        {
            // ReadArray already raises Error on failure, so a failing read reports Error twice.
            try
            {
                return ReadArray();
            }
            catch (Exception)
            {
                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        #endregion

        #region IHardwarePeriphery methods and event

        /// <summary>
        ///	Every time start or no open state has changed, event is raised.
        /// </summary>
        public event Action<HardwarePeripheryState> StateChanged;

        /// <summary>
        /// Any Error forces the next I/O call to close and reapply settings before use.
        /// </summary>
        void RaiseStateChanged(HardwarePeripheryState state)
        {
            if (state==HardwarePeripheryState.Error)
                isReopenPort = true;

            // Copying the delegate to a local avoids a race with a subscriber detaching between
            // the null check and the call.
            Action<HardwarePeripheryState> ev = StateChanged;
            if (null != ev)
            {
                ev(state);
            }
        }

        void ReOpenPortIfNeeded()
        {

            if (isReopenPort)
            {
                // Settings cannot all be changed safely on an open port, so it is closed first and
                // Close is reported.
                if (serialPort.IsOpen)
                {
                    CloseWithControl();
                    RaiseStateChanged(HardwarePeripheryState.Close);
                }

                serialPort.PortName = portName;
                serialPort.BaudRate = baudRate;
                serialPort.Parity = parity;
                serialPort.DataBits = dataBits;
                serialPort.StopBits = stopBits;
                serialPort.Handshake = handshake;
                serialPort.ReadTimeout = readTimeout;
                serialPort.WriteTimeout = writeTimeout;
                // If opening throws, isReopenPort stays true (and Error sets it anyway), so the
                // next call retries the full setup.
                OpenWithControl();

                RaiseStateChanged(HardwarePeripheryState.Open);

                isReopenPort = false;
            }

            // Covers a port that was closed externally or by Close() while the settings stayed
            // unchanged.
            if (!serialPort.IsOpen)
            {              
                OpenWithControl();
                RaiseStateChanged(HardwarePeripheryState.Open);
            }
        }

        /// <summary>
        /// Opening failures report Error and are rethrown unchanged to the caller.
        /// </summary>
        void OpenWithControl()
        {
            try
            {
                serialPort.Open(); 
            }
            catch 
            {

                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        /// <summary>
        /// Closing failures report Error and are rethrown unchanged to the caller.
        /// </summary>
        void CloseWithControl()
        {
            try
            {
                serialPort.Close();
            }
            catch
            {

                RaiseStateChanged(HardwarePeripheryState.Error);
                throw;
            }
        }

        #endregion IHardwarePeriphery methods and event
    }
}
