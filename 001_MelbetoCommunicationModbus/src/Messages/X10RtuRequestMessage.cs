/*
 * Builds a function 0x10 request frame and keeps its fields for reading back. The constructor lays
 * the body out as the start address and quantity words, then a byte count, then the register
 * words, and hands the list to the base class's Build.
 */
using System.Collections.Generic;
using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// Write-multiple-registers request: address, function, start address, quantity, byte count,
    /// the registers high byte first, CRC.
    /// </summary>
    public sealed class X10RtuRequestMessage : RtuFrameMessage, IRtuRequestMessage
    {
        private readonly Word startAddress;
        private readonly Word quantity;
        private readonly Word[] registers;

        public X10RtuRequestMessage(byte address, Word startAddress, Word quantity, Word[] registers)
            : base(address, Functions.X10WriteMultipleRegisters)
        {
            // The fields are kept as given; the frame body is built from them once, in this
            // constructor.
            this.startAddress = startAddress;
            this.quantity = quantity;
            this.registers = registers;

            var body = new List<int>();
            DataConverter.AddWords(body, new[] {startAddress, quantity});
            // The byte count comes from the array length, two per register, independent of the
            // quantity argument; three registers give 6. It takes one list entry, unlike the words
            // around it.
            body.Add(registers.Length * 2);
            DataConverter.AddWords(body, registers);
            Build(body);
        }

        public Word StartingAddress
        {
            get { return startAddress; }
        }

        public Word QuantityOfRegisters
        {
            get { return quantity; }
        }

        public Word[] RegistersData
        {
            get { return registers; }
        }
    }
}
