/*
 * Delegate signature for handlers that receive a frame through PackageReceivedEventArgs.
 */
namespace Melbeto.Communication.Core
{
    public delegate void PackageReceivedEventHandler(object sender, PackageReceivedEventArgs args);
}
