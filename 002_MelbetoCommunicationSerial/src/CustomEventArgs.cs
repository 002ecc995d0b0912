/*
 * Event data holding one settable text message, which reads as null until assigned.
 */
using System;

namespace Melbeto.Communication.Serial
{
    public class CustomEventArgs : EventArgs
    {
        private string message;

        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
