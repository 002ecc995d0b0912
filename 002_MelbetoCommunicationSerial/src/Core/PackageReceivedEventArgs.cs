/*
 * Event data carrying the raw bytes of one received frame, set only by the constructor.
 */
using System;

namespace Melbeto.Communication.Core
{
    /// <summary>
    /// Carries a received frame.
    /// </summary>
    public class PackageReceivedEventArgs : EventArgs
    {
        public PackageReceivedEventArgs(byte[] package)
        {
            Package = package;
        }

        public byte[] Package { get; private set; }
    }
}
