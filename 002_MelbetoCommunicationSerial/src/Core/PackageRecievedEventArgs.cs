using System;

namespace Melbeto.Communication.Core
{
    /// <summary>
    /// Carries a received frame.
    /// </summary>
    public class PackageRecievedEventArgs : EventArgs
    {
        public PackageRecievedEventArgs(byte[] package)
        {
            Package = package;
        }

        public byte[] Package { get; private set; }
    }
}
