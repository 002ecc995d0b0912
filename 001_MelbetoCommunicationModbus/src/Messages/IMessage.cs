namespace Melbeto.Communication.Modbus.Messages
{
    public interface IMessage
    {
        /// <summary>
        /// The frame as it goes on the wire.
        /// </summary>
        byte[] ToBytes();

        /// <summary>
        /// A copy of the frame, one int per byte.
        /// </summary>
        int[] ToArray();
    }
}
