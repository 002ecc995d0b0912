using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// The registers of one record range of a read-file-record reply.
    /// </summary>
    public sealed class X14RtuSubResponse
    {
        public X14RtuSubResponse(Word[] registersData)
        {
            RegistersData = registersData;
        }

        public Word[] RegistersData { get; private set; }
    }
}
