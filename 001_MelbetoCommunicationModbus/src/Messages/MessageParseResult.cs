using System;

namespace Melbeto.Communication.Modbus.Messages
{
    /// <summary>
    /// Outcome of a Try-parse: either the message or the exception that tells why it failed.
    /// </summary>
    public class MessageParseResult
    {
        public MessageParseResult(Exception exception)
        {
            Exception = exception;
        }

        public MessageParseResult(IMessage message)
        {
            Message = message;
        }

        public Exception Exception { get; private set; }

        public IMessage Message { get; private set; }

        public bool IsException
        {
            get { return Exception != null; }
        }

        public bool IsParseSuccess
        {
            get { return Message != null; }
        }
    }
}
