/*
 * Tags RTU messages as responses without adding members, so response types stay distinct.
 */
namespace Melbeto.Communication.Modbus.Messages
{
    public interface IRtuResponseMessage : IRtuMessage
    {
    }
}
