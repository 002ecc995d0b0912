using System;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// A frame that fails its CRC, function code or length checks.
    /// </summary>
    public class MessageIsWrongException : Exception
    {
        public MessageIsWrongException(string message)
            : base(message)
        {
        }
    }
}
