/*
 * Lists the two serial speed modes a caller can choose between.
 */
using System.IO.Ports;

namespace EltaNia.Modbus.Serial
{
    public enum SerialPowerNetSpeed { Fast,TenMilliSecondReceiveSleep }
}
