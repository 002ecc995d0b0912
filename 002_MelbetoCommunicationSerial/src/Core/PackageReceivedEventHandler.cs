namespace Melbeto.Communication.Core
{
    public delegate void PackageReceivedEventHandler(object sender, PackageRecievedEventArgs args);
}
