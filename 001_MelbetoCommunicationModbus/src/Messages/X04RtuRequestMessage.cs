/*
 * Builds a Modbus RTU read-input-registers request with the same layout as the holding-register
 * request: address, function, start address and quantity as high/low byte pairs, then the CRC. The
 * frame and its CRC are computed once in the constructor through the shared RTU protocol, stored
 * in read-only fields, and served from there by ToBytes, ToArray and the properties.
 */
using Melbeto.Communication.Modbus.Crc;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Protocols;

namespace Melbeto.Communication.Modbus.Messages
{
    public class X04RtuRequestMessage : IRtuRequestMessage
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
        public X04RtuRequestMessage(byte slaveAddress, Word startAddress, Word quantity)
        {
            this.slaveAddress = slaveAddress;
            this.startAddress = startAddress;
            this.quantity = quantity;

            PairData<byte, byte> adr = DataConverter.ToBytes(this.startAddress);
            PairData<byte, byte> quant = DataConverter.ToBytes(this.quantity);

            // These six values are everything the CRC covers. CreatePackage then appends the CRC
            // as two more values, making an 8-value frame.
            int[] forCrc = { slaveAddress, (byte)Function, adr.High, adr.Low, quant.High, quant.Low };
            this.crc = new Word(Protocol.CalcCrc(forCrc));

            this.package = Protocol.CreatePackage(forCrc, (int)this.crc);
        }

        #region Члены IMessage

        public byte[] ToBytes()
        {
            return DataConverter.ToBytesWithCut(package);
        }

        public int[] ToArray()
        {
            // A fresh copy keeps callers from changing the stored frame.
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
            get { return Functions.X04ReadInputRegisters; }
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
