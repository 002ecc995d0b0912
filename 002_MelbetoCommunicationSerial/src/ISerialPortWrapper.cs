using System.IO.Ports;
using Melbeto.Communication.Core;

namespace Melbeto.Communication.Serial
{
    /// <summary>
    ///   Serial port wrapper interface.
    /// </summary>
    public interface ISerialPortWrapper : IHardwarePeriphery
	{
        /// <summary>
        /// Gets or sets the port's communications port, including but not limited to all available COM ports.
        /// </summary>
        string PortName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the serial baud rate.
        /// </summary>
        int BaudRate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the parity-checking protocol.
        /// </summary>
        Parity Parity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the standard length of data bits per byte.
        /// </summary>
        int DataBits
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the standard number of stopbits per byte.
        /// </summary>
        StopBits StopBits
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the handshaking protocol for serial port transmission of data.
        /// </summary>
        Handshake Handshake
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the portread time-out value, in milliseconds.
        /// </summary>
        int ReadTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the port write time-out value, in milliseconds.
        /// </summary>
        int WriteTimeout
        {
            get;
            set;
        }

        /// <summary>
        /// Number of bytes waiting in the receive buffer. Implementations may open the port to
        /// answer.
        /// </summary>
        int BytesToRead
        {
            get;
        }

        /// <summary>
        /// Discards the data waiting in the receive buffer.
        /// </summary>
        void Flush();

		/// <summary>
		/// Writes data buffers to the serial port.
		/// </summary>
		/// <param name="text"> The data to write</param>
		void WriteCmd(string text);

		/// <summary>
		/// Writes data buffers to the serial port.
		/// </summary>
		/// <param name="data">								A array of data to write. </param>
		void WriteArray(byte[] data);

        /// <summary>
        /// Reads a byte from the port buffer.
        /// </summary>
        /// <returns>User data.</returns>
        int ReadByteFromBuffer();

		/// <summary>
		/// Reads a string from the port buffer.
		/// </summary>
		/// <returns>User data.</returns>
        string ReadLine();

		/// <summary>
		/// Reads data from the port buffer.
		/// </summary>
		/// <returns> User data. </returns>
        byte[] ReadArray();

        /// <summary>
        /// Reads up to count bytes and returns an array sized to the bytes actually received.
        /// </summary>
        byte[] ReadArrayRs485(int count);

		/// <summary>
		/// Reads data from the port.
		/// </summary>
		/// <param name="buffer"> 			The buffer to read into. </param>
		/// <param name="offset">			The byte offset in buffer at which to begin writing. </param>
		/// <param name="count">			The number of bytes to read. </param>
		/// <returns>
		/// The data user requested.
		/// </returns>
		int ReadArray(byte[] buffer, int offset, int count);

        /// <summary>
        ///  Represents the method that will handle the serial DataReceived event of a SerialPort object.
        ///  attach/dettach to this event
        /// </summary>      
        event SerialDataReceivedEventHandler DataReceived;

        /// <summary>
        /// Discards the underlying port object and forces a full reopen with the stored settings on
        /// next use.
        /// </summary>
        void ForcedReset();
    }
}
