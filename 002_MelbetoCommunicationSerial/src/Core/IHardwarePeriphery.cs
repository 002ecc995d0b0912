using System;

namespace Melbeto.Communication.Core
{
    /// <summary>
    /// A device that is opened and closed and reports its state changes.
    /// </summary>
    public interface IHardwarePeriphery
    {
        void Open();

        void Close();

        bool IsOpen { get; }

        event Action<HardwarePeripheryState> StateChanged;
    }
}
