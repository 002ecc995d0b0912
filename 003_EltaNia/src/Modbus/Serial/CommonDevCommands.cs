/*
 * Holds IEEE 488.2 identify, reset and self-test command strings.
 */
namespace EltaNia.Modbus.Serial
{
    struct CommonDevCommands
    {
        public const string devID = "*IDN?";
        public const string devReset = "*RST";
        public const string devSelftest = "*TST?";
    }
}
