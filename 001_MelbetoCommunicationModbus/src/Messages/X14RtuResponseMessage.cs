using System.Collections.Generic;
using Melbeto.Communication.Modbus.DataTypes;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// Read-file-record reply: address, function, byte count, then per sub-response its length
    /// (1 + 2 per register), the reference type 6 and the registers, CRC.
    /// </summary>
    public sealed class X14RtuResponseMessage : RtuFrameMessage, IRtuResponseMessage
    {
        private readonly X14RtuSubResponse[] subResponses;

        public X14RtuResponseMessage(byte address, X14RtuSubResponse[] subResponses)
            : base(address, Functions.X14ReadFileRecord)
        {
            this.subResponses = subResponses;

            var body = new List<int> {0};
            foreach (X14RtuSubResponse s in subResponses)
            {
                body.Add(1 + s.RegistersData.Length * 2);
                body.Add(X14RtuSubRequest.ReferenceType);
                DataConverter.AddWords(body, s.RegistersData);
            }
            body[0] = body.Count - 1;
            Build(body);
        }

        public X14RtuSubResponse[] SubResponses
        {
            get { return subResponses; }
        }
    }
}
