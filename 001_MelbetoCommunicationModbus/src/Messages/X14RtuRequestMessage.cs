using System.Collections.Generic;
using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// Read-file-record request: address, function, byte count (7 per sub-request), then per
    /// sub-request the reference type 6, file number, record number and record length, CRC.
    /// </summary>
    public sealed class X14RtuRequestMessage : RtuFrameMessage, IRtuRequestMessage
    {
        private readonly X14RtuSubRequest[] subRequests;

        public X14RtuRequestMessage(byte address, X14RtuSubRequest[] subRequests)
            : base(address, Functions.X14ReadFileRecord)
        {
            this.subRequests = subRequests;

            var body = new List<int> {subRequests.Length * 7};
            foreach (X14RtuSubRequest s in subRequests)
            {
                body.Add(X14RtuSubRequest.ReferenceType);
                DataConverter.AddWords(body, new[] {s.FileNumber, s.RecordNumber, s.RecordLength});
            }
            Build(body);
        }

        public X14RtuSubRequest[] SubRequests
        {
            get { return subRequests; }
        }
    }
}
