namespace Melbeto.Communication.Core
{
    /// <summary>
    /// State of a hardware periphery, reported through IHardwarePeriphery.StateChanged.
    /// </summary>
    public enum HardwarePeripheryState
    {
        Open,
        Close,
        Error
    }
}
