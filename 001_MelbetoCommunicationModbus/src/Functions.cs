/*
 * Lists the Modbus function codes in use, backed by byte so each casts straight to a frame's
 * function byte.
 */
namespace Melbeto.Communication.Modbus
{
    /// <summary>
    /// Modbus function codes.
    /// </summary>
    public enum Functions : byte
    {
        X03ReadHoldingRegisters = 0x03,
        X04ReadInputRegisters = 0x04,
        X10WriteMultipleRegisters = 0x10,
        X14ReadFileRecord = 0x14
    }
}
