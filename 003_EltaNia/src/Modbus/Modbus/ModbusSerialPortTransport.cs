namespace EltaNia.Modbus.Modbus
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Threading;
    using EltaNia.Modbus.Serial;
    using Environment = System.Environment;

    /// <summary>
    /// Provides a transport to send/receive data directly via a physical RS232 port.
    /// </summary>
    internal class ModbusSerialPortTransport : ITransport
	{
        #region Attributes
        /// <summary>
        /// The set of ports that the transport currently has connected.
        /// </summary>
        private IDictionary<string, SerialPortWrapper> _ports = new Dictionary<string, SerialPortWrapper>();

        /// <summary>
        /// The instance attribute.
        /// </summary>
        private static ModbusSerialPortTransport _instance;

        /// <summary>
        /// Receive buffer used to store incoming data.
        /// </summary>
        private byte[] _receiveBuffer = new byte[512];

        /// <summary>
        /// The value of the receive timeout for serial communication.
        /// </summary>
        private int _receiveTimeout = 2000;

        /// <summary>
        /// Value of the receipt timeout for communication on serial port.
        /// </summary>
        public int ReceiveTimeout
        {
            get
            {
                return _receiveTimeout;
            }

            set
            {
                _receiveTimeout = value;
            }
        }

        /// <summary>
        /// The value of the send timeout for serial communication.
        /// </summary>
        private int _sendTimeout = 2000;

        /// <summary>
        /// Value of the send timeout for communication on serial port.
        /// </summary>
        public int SendTimeout
        {
            get
            {
                return _sendTimeout;
            }

            set
            {
                _sendTimeout = value;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Prevents a default instance of the <see cref="ModbusSerialPortTransport"/> class from being created.
        /// </summary>
        private ModbusSerialPortTransport()
        {
        }
        #endregion

        #region Operations
        /// <summary>
        /// Gets an instance ModbusSerialPortTransport class.
        /// </summary>
        /// <returns>
        /// An instance ModbusSerialPortTransport class.
        /// </returns>
        public static ModbusSerialPortTransport GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ModbusSerialPortTransport();
            }

            return _instance;
        }

        /// <summary>
        /// Send data on serial port.
        /// </summary>
        /// <param name="address">
        /// Port address.
        /// </param>
        /// <param name="data">
        /// Data to be sent.
        /// </param>
        /// <returns>
        /// Data received.
        /// </returns>
        public byte[] Send(string address, byte[] data)
        {
            // Flush and Receive take the same lock again. Monitor is reentrant, so this works
            // while Send holds it.
            if (!Monitor.TryEnter(_instance, 5000))
            {
                // After a 5 second wait the thread is flagged as interrupted, so its next blocking
                // wait throws, and null is returned.
                Thread.CurrentThread.Interrupt();
                return null;
            }

            try
            {
                // Ports are keyed by upper-case name, so "com3" and "COM3" share one entry.
                address = address.ToUpper();
                CheckConnection(address);
                // Old input is dropped first so that a stale reply is not read as the answer to
                // this request.
                Flush(address);

                _ports[address].WriteArray(data);

                return Receive(address);
            }
            catch
            {
                throw;
            }
            finally
            {
                Monitor.Exit(_instance);
            }
        }

        /// <summary>
        /// Checks the connection with a port.
        /// </summary>
        /// <param name="address">
        /// Port address.
        /// </param>
        private void CheckConnection(string address)
        {
            address = address.ToUpper();

            if (!_ports.ContainsKey(address))
            {
                // Each new port gets fixed settings of 115200 baud and 8N1.
                _ports.Add(address, new SerialPortWrapper 
                {
                    PortName = address,
                    BaudRate = 115200,
                    DataBits = 8,
                    StopBits = StopBits.One,
                    Parity = Parity.None
                });
            }
        }

        /// <summary>
        /// Purge the serial input buffer.
        /// </summary>
        /// <param name="address">
        /// Port address.
        /// </param>
        public void Flush(string address)
        {
            if (!Monitor.TryEnter(_instance, 5000))
            {
                Thread.CurrentThread.Interrupt();
                return;
            }

            try
            {
                address = address.ToUpper();

                // An unknown port has nothing to purge, so this does nothing for it.
                if (_ports.ContainsKey(address))
                {
                    _ports[address].ReadArray();
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                Monitor.Exit(_instance);
            }
        }

        /// <summary>
        /// Receive data from a specific port.
        /// </summary>
        /// <param name="address">
        /// Port address.
        /// </param>
        /// <returns>
        /// Data received.
        /// </returns>
        public byte[] Receive(string address)
        {
            byte[] responseData = null;
            if (!Monitor.TryEnter(_instance, 5000))
            {
                Thread.CurrentThread.Interrupt();
                return null;
            }

            try
            {
                address = address.ToUpper();
                CheckConnection(address);

                int length = 0;
                // The budget is in milliseconds. Each pass takes off its real elapsed time,
                // including the 10 ms sleep.
                int ticksLeft = ReceiveTimeout;
                int interval = 10;

                while (ticksLeft > 0)
                {
                    int passStartTicks = Environment.TickCount;
                    Thread.Sleep(interval);

                    try
                    {
                        // A leading marker means the start of a frame has already been caught on
                        // an earlier pass.
                        if (_receiveBuffer[0] == 0x7E)
                        {
                            if (_ports[address].BytesToRead >= 3)
                            {
                                if (length + 3 > _receiveBuffer.Length)
                                {
                                    break;
                                }

                                // The three bytes after the two sync bytes land at indices 2 to 4,
                                // so index 4 is known before the frame length is computed.
                                length += _ports[address].ReadArray(_receiveBuffer, 2, 3);
                                int i = length;

                                // Bytes are read one at a time until the last byte stored is the
                                // marker at or past the expected frame end (see below), and never
                                // past the 512-byte buffer.
                                while (i < _receiveBuffer.Length && (_receiveBuffer[i - 1] != 0x7E || i < (byte)(_receiveBuffer[4] + 8)))
                                {
                                    length += _ports[address].ReadArray(_receiveBuffer, i, 1);
                                    i++;
                                    Thread.Sleep(interval);
                                }

                                // The expected frame end is the byte at index 4 plus 8, truncated
                                // to a byte. For example, 10 there gives 18, so a marker seen
                                // before index 18 is taken as payload and reading goes on.
                                var len = (byte)(_receiveBuffer[4] + 8);
                                if (i < len)
                                {
                                    continue;
                                }

                                break;
                            }
                        }
                        else
                        {
                            if (_ports[address].BytesToRead > 1)
                            {
                                length = _ports[address].ReadArray(_receiveBuffer, 0, 2);

                                // Repeated markers are dropped so that index 1 holds the first
                                // byte after the final marker.
                                while (0x7E == _receiveBuffer[0] && 0x7E == _receiveBuffer[1])
                                {
                                    _ports[address].ReadArray(_receiveBuffer, 1, 1);
                                }
                            }
                        }
                    }
                    catch (TimeoutException)
                    {
                    }

                    int diff = Environment.TickCount - passStartTicks;
                    // Environment.TickCount wraps around, so a negative difference is shifted to
                    // keep the elapsed time from going below zero.
                    ticksLeft -= (diff < 0) ? diff + int.MaxValue : diff;
                }

                responseData = new byte[length];
                Array.Copy(_receiveBuffer, responseData, length);
            }
            catch
            {
                throw;
            }
            finally
            {
                Monitor.Exit(_instance);
                // Zeroing after the copy means the next call finds no marker at index 0 and must
                // sync again.
                for (int i = 0; i < _receiveBuffer.Length; i++)
                {
                    /* clear buffer */
                    _receiveBuffer[i] = 0;
                }
            }

            return responseData;
        }

        /// <summary>
        /// Close the port connection.
        /// </summary>
        public void Close()
        {
            foreach (SerialPortWrapper port in _ports.Values)
            {
                port.Close();
            }
        }

        /// <summary>
        /// Releases all unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Errors while closing are ignored so that disposal always completes.
            try
            {
                Close();
            }
            catch
            {
                // do nothing
            }
        }
        #endregion
    }
}
