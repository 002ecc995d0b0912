/*
 * Describes an RTU frame by its device address, function code and CRC word.
 */
using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    public interface IRtuMessage : IMessage
    {
        byte Address { get; }

        Word Crc { get; }

        Functions Function { get; }
    }
}
