/*
 * Builds the reply for function 0x04 the same way, passing address and registers to the shared
 * registers-response base with code 0x04.
 */
using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// Reply to a read-input-registers request.
    /// </summary>
    public sealed class X04RtuResponseMessage : RegistersResponseMessage
    {
        public X04RtuResponseMessage(byte address, Word[] registers)
            : base(address, Functions.X04ReadInputRegisters, registers)
        {
        }
    }
}
