using System;

namespace Melbeto.Communication.Core
{
    /// <summary>
    /// A request/reply byte exchange with a device.
    /// </summary>
    public interface ITransport : IDisposable
    {
        bool Connect();

        bool IsConnected { get; }

        int ReceiveTimeout { get; set; }

        int SendTimeout { get; set; }

        void ForceReset();

        /// <summary>
        /// Sends a request and returns the reply.
        /// </summary>
        byte[] Send(byte[] data);

        /// <summary>
        /// Discards the bytes waiting in the incoming buffer.
        /// </summary>
        void Flush();

        byte[] Receive();

        void Disconnect();
    }
}
