/*
 * Tags RTU messages as requests without adding members, so request types stay distinct.
 */
namespace Melbeto.Communication.Modbus.Messages
{
    public interface IRtuRequestMessage : IRtuMessage
    {
    }
}
