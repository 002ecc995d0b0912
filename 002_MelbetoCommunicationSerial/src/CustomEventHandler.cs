/*
 * Declares the handler signature for events that pass a sender and CustomEventArgs.
 */
namespace Melbeto.Communication.Serial
{
    public delegate void CustomEventHandler(object sender, CustomEventArgs e);
}
