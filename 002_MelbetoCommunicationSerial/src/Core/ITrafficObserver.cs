namespace Melbeto.Communication.Core
{
    /// <summary>
    /// Watches the bytes a transport exchanges.
    /// </summary>
    public interface ITrafficObserver
    {
        void OnSent(byte[] data);

        /// <summary>
        /// Stale input discarded before a request is sent.
        /// </summary>
        void OnKicked(byte[] data);

        void OnReceived(byte[] data);
    }
}
