using System.Collections.Generic;
using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// Reply to a register read: address, function, byte count (2 per register), the registers
    /// high byte first, CRC.
    /// </summary>
    public abstract class RegistersResponseMessage : RtuFrameMessage, IRtuResponseMessage
    {
        private readonly Word[] registers;

        protected RegistersResponseMessage(byte address, Functions function, Word[] registers)
            : base(address, function)
        {
            this.registers = registers;
            var body = new List<int> {registers.Length * 2};
            DataConverter.AddWords(body, registers);
            Build(body);
        }

        public Word[] RegistersData
        {
            get { return registers; }
        }
    }
}
