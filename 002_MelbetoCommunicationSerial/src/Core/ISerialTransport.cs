namespace Melbeto.Communication.Core
{
    /// <summary>
    /// A transport over a serial line.
    /// </summary>
    public interface ISerialTransport : ITransport
    {
        event PackageReceivedEventHandler PackageReceived;
    }
}
