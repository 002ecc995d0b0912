/*
 * Exception type for this application's errors, carrying only a message.
 */
using System;

namespace Valbetra.Uvc.Core.Exceptions
{
    public class UvcException : Exception
    {
        public UvcException(string message)
            : base(message)
        {
        }
    }
}
