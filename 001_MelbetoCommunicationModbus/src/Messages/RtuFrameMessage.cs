using System.Collections.Generic;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Protocols;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// A message whose frame and CRC are fixed when it is built: address, function, the body
    /// bytes, then the CRC.
    /// </summary>
    public abstract class RtuFrameMessage : IRtuMessage
    {
        private static readonly ModbusRtuProtocol Protocol = ProtocolConservator.Rtu;
        private readonly byte address;
        private readonly Functions function;
        private Word crc;
        private int[] package;

        protected RtuFrameMessage(byte address, Functions function)
        {
            this.address = address;
            this.function = function;
        }

        /// <summary>
        /// Called by the derived constructor once its fields are set.
        /// </summary>
        protected void Build(List<int> body)
        {
            body.InsertRange(0, new int[] {address, (byte) function});
            int[] forCrc = body.ToArray();
            crc = new Word(Protocol.CalcCrc(forCrc));
            package = Protocol.CreatePackage(forCrc, (int) crc);
        }

        public byte[] ToBytes()
        {
            return DataConverter.ToBytesWithCut(package);
        }

        /// <summary>
        /// Returns a copy so the stored frame stays unchanged.
        /// </summary>
        public int[] ToArray()
        {
            var copy = new int[package.Length];
            package.CopyTo(copy, 0);

            return copy;
        }

        public byte Address
        {
            get { return address; }
        }

        public Word Crc
        {
            get { return crc; }
        }

        public Functions Function
        {
            get { return function; }
        }
    }
}
