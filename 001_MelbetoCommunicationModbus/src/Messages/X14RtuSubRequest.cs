using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// One record range of a read-file-record request; the length counts registers.
    /// </summary>
    public sealed class X14RtuSubRequest
    {
        public const byte ReferenceType = 6;

        public X14RtuSubRequest(Word fileNumber, Word recordNumber, Word recordLength)
        {
            FileNumber = fileNumber;
            RecordNumber = recordNumber;
            RecordLength = recordLength;
        }

        public Word FileNumber { get; private set; }

        public Word RecordNumber { get; private set; }

        public Word RecordLength { get; private set; }
    }
}
