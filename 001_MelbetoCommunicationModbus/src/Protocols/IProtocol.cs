namespace Melbeto.Communication.Modbus.Protocols
{
    /// <summary>
    /// Framing and checking of Modbus packages; the CRC goes high byte first.
    /// </summary>
    public interface IProtocol
    {
        int CalcCrc(int[] data);

        bool CheckAccessory(int[] package);

        bool CheckCrc(int[] data, int crc);

        int[] CreatePackage(int[] data, int crc);

        int[] CreatePackage(int[] data);

        int[] GetData(int[] package);

        bool IsValid(int[] package);

        bool IsErrorPackage(int[] data);

        int GetErrorCode(int[] data);

        int GetCrc(int[] package);
    }
}
