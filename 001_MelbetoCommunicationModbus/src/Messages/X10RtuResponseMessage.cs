/*
 * Builds a Modbus RTU write-multiple-registers response, which holds the slave address, start
 * address and register count but no register values. The constructor lays these out as six values,
 * computes their CRC through the shared RTU protocol and stores the eight-value frame. ToBytes and
 * ToArray read that stored frame, and the properties return the constructor inputs and the CRC.
 */
using Melbeto.Communication.Modbus.Crc;
using Melbeto.Communication.Modbus.DataTypes;
using Melbeto.Communication.Modbus.Protocols;

namespace Melbeto.Communication.Modbus.Messages
{
    public sealed class X10RtuResponseMessage : IRtuResponseMessage
    {
        private static readonly ModbusRtuProtocol Protocol = ProtocolConservator.Rtu;
        private readonly byte address;
        private readonly Word startAddress;
        private readonly Word quantity;
        private readonly Word crc;
        private readonly int[] package;

        //Address Function Starting Address
        //Hi Lo Hi Lo
        //No. of Registers
        //LO Error Check (CRC)
        public X10RtuResponseMessage(byte address, Word startAddress, Word quantity)
        {
            this.address = address;
            this.startAddress = startAddress;
            this.quantity = quantity;

            PairData<byte, byte> adr = DataConverter.ToBytes(this.startAddress);
            PairData<byte, byte> quant = DataConverter.ToBytes(this.quantity);

            // The frame is address, function, then start address and quantity as high/low pairs.
            // The CRC is computed over exactly these six values.
            int[] forCrc = { address, (byte)Function, adr.High, adr.Low, quant.High, quant.Low };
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
            // Returning a copy keeps the stored frame unchanged whatever the caller does with the
            // array.
            var copy = new int[package.Length];
            package.CopyTo(copy, 0);

            return copy;
        }

        #endregion

        #region Члены IRtuMessage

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
            get { return Functions.X10WriteMultipleRegisters; }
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
