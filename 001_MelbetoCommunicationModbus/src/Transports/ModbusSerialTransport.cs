/*
 * Runs Modbus request/response exchanges over a wrapped serial port. Send takes the shared lock,
 * drains stale input with Flush, writes the request, then calls Receive. Receive reads the reply
 * byte by byte, using the function code to know how many bytes to expect. An optional observer
 * sees sent, discarded and received bytes. Each of these methods waits up to 5 seconds for the
 * lock; on timeout it interrupts the current thread and returns without touching the port, with
 * Send and Receive returning null.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using Melbeto.Communication.Modbus.Messages;
using Melbeto.Communication.Serial;
using Melbeto.Communication.Core;

namespace Melbeto.Communication.Modbus.Transports
{
    /// <summary>
    /// All port access goes through syncObj. Monitor is reentrant, so Send can call Flush and
    /// Receive while it already holds the lock.
    /// </summary>
    public class ModbusSerialTransport : ISerialTransport
    { 
        /// <summary>
        /// Creates a transport with no traffic observer.
        /// </summary>
        public ModbusSerialTransport(ISerialPortWrapper serialPort)
            : this(serialPort, null)
        {
            
        }

        private int _sendTimeout = 2000;
        private int _receiveTimeout = 2000;
        /// <summary>
        /// Holds the reply currently being read. It is cleared at the start of each Receive and
        /// only touched while syncObj is held.
        /// </summary>
        private readonly List<byte> inputBuffer = new List<byte>();
        private readonly ISerialPortWrapper port;
        private readonly object syncObj;
        private readonly ITrafficObserver observer;
        public ModbusSerialTransport(ISerialPortWrapper serialPort, ITrafficObserver observer)
        {
            if(serialPort == null)
                throw new ArgumentNullException("serialPort");

            this.observer = observer;
            port = serialPort;
            // The handler is subscribed here and removed in Dispose. Each raw DataReceived event
            // is forwarded to OnDataReceived, which does nothing unless a subclass overrides it.
            port.DataReceived += PortDataReceived;
            syncObj = new object();

            
        }

        public event PackageReceivedEventHandler PackageReceived;

        protected void OnPackageReceived(PackageReceivedEventArgs args)
        {
            // The handler is copied to a local so that a subscriber removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            PackageReceivedEventHandler handler = PackageReceived;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        void PortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            OnDataReceived(port); 
        }

        protected virtual void OnDataReceived(ISerialPortWrapper sender)
        {
            
        }

        #region Члены ITransport

        public bool Connect()
        {
            // Returns true whenever Open returns. A failure to open shows up only as an exception
            // from Open.
            port.Open();
            return true;
        }

        public bool IsConnected
        {
            get { return port.IsOpen; }
        }

        public int ReceiveTimeout
        {
            get { return _receiveTimeout; }
            set
            {
                _receiveTimeout = value;
            }
        }

        public int SendTimeout
        {
            get { return _sendTimeout; }
            set
            {
                _sendTimeout = value;
            }
        }

        public void ForceReset()
        {
            port.ForcedReset();
        }

        public byte[] Send(byte[] data)
        {
            if (Monitor.TryEnter(syncObj, 5000))
            {
                try
                {
                    //kick bytes inputBuffer
                    Flush();

                    // The observer sees the request before it is written, so it is reported even
                    // if WriteArray then throws.
                    if(observer != null) observer.OnSent(data);
                    //write data into output buffer 
                    port.WriteArray(data);

                    //read bytes from inputBuffer
                    return Receive();
                }
                finally
                {
                    Monitor.Exit(syncObj);
                }
            }
            // Reached only when the lock was not obtained within 5 seconds. Interrupt marks the
            // calling thread, so its next blocking wait, sleep or join throws
            // ThreadInterruptedException, and null tells the caller that no exchange took place.
            Thread.CurrentThread.Interrupt();
            return null;
        }
        /// <summary>
        /// Kicked the incoming buffer
        /// </summary>
        public void Flush()
        {
            if (Monitor.TryEnter(syncObj, 5000))
            {
                try
                {
                    //Kicked inputBuffer
                    byte[] temp = port.ReadArray();
                    // Bytes already waiting in the port are read and dropped so they cannot be
                    // taken as the reply to the next request. The observer hears about them only
                    // when some were present.
                    if (temp.Length > 0 && observer != null)
                        observer.OnKicked(temp);
                }
                finally
                {
                    Monitor.Exit(syncObj);
                }
            }
            else
            {
                Thread.CurrentThread.Interrupt();
            }
        }

        public byte[] Receive()
        {
            byte[] output = null;
            bool entered = false;
            try
            {
                if (Monitor.TryEnter(syncObj, 5000))
                {
                    entered = true;
                    // Clearing first keeps bytes from an earlier reply out of this one.
                    inputBuffer.Clear();

                    //read address
                    inputBuffer.Add((byte)port.ReadByteFromBuffer());
                    //read function
                    var f = (byte)port.ReadByteFromBuffer();
                    inputBuffer.Add(f);
                    //read pack
                    switch ((Functions)f)
                    {
                        case Functions.X03ReadHoldingRegisters:
                            //read count
                            var n = (byte)port.ReadByteFromBuffer();
                            inputBuffer.Add(n);
                            //read data
                            for (int i = 0; i < n; i++)
                            {
                                inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            }
                            //read CRCH
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            //read CRCL
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            break;

                        case Functions.X04ReadInputRegisters:
                            //read count
                            var n1 = (byte)port.ReadByteFromBuffer();
                            inputBuffer.Add(n1);
                            //read data
                            for (int i = 0; i < n1; i++)
                            {
                                inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            }
                            //read CRCH
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            //read CRCL
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            break;

                        case Functions.X10WriteMultipleRegisters:
                            //start adres hi
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            //start adres lo
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            //quantity hi
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            //quantity lo
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            //CRCH
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            //CRCL
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            break;

                        case Functions.X14ReadFileRecord:
                            //count
                            var n2 = (byte)port.ReadByteFromBuffer();
                            inputBuffer.Add(n2);
                            //data
                            for (int i = 0; i < n2; i++)
                            {
                                inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            }
                            //CRCH
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            //CRCL
                            inputBuffer.Add((byte)port.ReadByteFromBuffer());
                            break;

                        default:
                            // No length is known here, so after a 40 ms pause whatever the port
                            // has buffered is taken as the rest of the frame.
                            Thread.Sleep(40);
                            inputBuffer.AddRange(port.ReadArray());
                            break;
                    }
                }
                else
                {
                    Thread.CurrentThread.Interrupt();
                }
            }
            finally
            {
                // Runs even if a read throws, but in that case the exception propagates and this
                // value is not returned. Without the lock the buffer belongs to another exchange,
                // so null is returned, as Send does.
                output = entered ? inputBuffer.ToArray() : null;
                if (entered)
                    Monitor.Exit(syncObj);
            }
            // The observer is called after the lock is released, and only for a frame read under
            // the lock.
            if (observer != null && output != null) observer.OnReceived(output);
            return output;

        }

        public void Disconnect()
        {
            if(port == null)
                return;

            // Only an open port is closed. Any exception from Close is swallowed, so Disconnect
            // and Dispose do not fail on it.
            if(port.IsOpen)
            {
                try
                {   
                    port.Close();
                }
                catch
                {
                }
            }

        }

        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            // Unsubscribing first stops further port events from reaching this instance before the
            // port is closed.
            port.DataReceived -= PortDataReceived;
            Disconnect();
        }

        #endregion
    }
}
