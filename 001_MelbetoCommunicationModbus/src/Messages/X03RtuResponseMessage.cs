/*
 * Builds the reply for function 0x03 by passing the device address and register values to the
 * shared registers-response base with that fixed code.
 */
using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// Reply to a read-holding-registers request.
    /// </summary>
    public sealed class X03RtuResponseMessage : RegistersResponseMessage
    {
        public X03RtuResponseMessage(byte address, Word[] registers)
            : base(address, Functions.X03ReadHoldingRegisters, registers)
        {
        }
    }
}
