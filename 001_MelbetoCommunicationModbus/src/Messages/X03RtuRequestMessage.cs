/*
 * Builds a Modbus RTU read-holding-registers request. The constructor splits the start address and
 * the quantity into high and low bytes and computes the CRC over the six header values with the
 * shared RTU protocol. It then stores the eight-value frame with the CRC appended high byte first.
 * ToBytes and ToArray both expose that stored frame, and the properties return the constructor
 * inputs and the computed CRC.
 */
using Melbeto.Communication.Modbus.Crc;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Protocols;

namespace Melbeto.Communication.Modbus.Messages
{
    public sealed class X03RtuRequestMessage : IRtuRequestMessage
    {
        private static readonly ModbusRtuProtocol Protocol = ProtocolConservator.Rtu;
        private readonly byte slaveAddress;
        private readonly Word startAddress;
        private readonly Word quantity;
        private readonly Word crc;
        private readonly int[] package;
        //Address Function Starting Address
        //Hi Lo Hi Lo
        //No. of Points
        //LO Error Check (LRC or CRC)
        public X03RtuRequestMessage(byte slaveAddress, Word startAddress, Word quantity)
        {
            this.slaveAddress = slaveAddress;
            this.startAddress = startAddress;
            this.quantity = quantity;

            PairData<byte, byte> adr = DataConverter.ToBytes(this.startAddress);
            PairData<byte, byte> quant = DataConverter.ToBytes(this.quantity);

            int[] forCrc = {slaveAddress, (byte) Function, adr.High, adr.Low, quant.High, quant.Low};
            // Function is a constant getter, so reading it inside the constructor is safe.
            crc = new Word(Protocol.CalcCrc(forCrc));

            package = Protocol.CreatePackage(forCrc, (int)crc);
        }

        #region Члены IMessage

        public byte[] ToBytes()
        {
            return DataConverter.ToBytesWithCut(package);
        }

        public int[] ToArray()
        {
            // A copy is returned so callers cannot alter the stored frame that ToBytes also reads.
            var copy = new int[package.Length];
            package.CopyTo(copy, 0);

            return copy;
        }

        #endregion

        #region Члены IRtuMessage

        public byte Address
        {
            get { return slaveAddress; }
        }

        public Word Crc
        {
            get { return crc; }
        }

        public Functions Function
        {
            get { return Functions.X03ReadHoldingRegisters; }
        }

        public Word StartingAddress
        {
            get { return startAddress; }
        }

        public Word QuantityOfRegisters
        {
            get { return quantity; }
        }

        #endregion
    }
}
