namespace Valbetra.Uvc.Rtdb.Models
{
    /// <summary>
    /// The raw 32-bit content of a parameter slot: High is the upper word, Low the lower one.
    /// </summary>
    public class RawData
    {
        public RawData(uint rawValue)
        {
            RawValue = rawValue;
        }

        public RawData(ushort high, ushort low)
            : this((uint) high << 16 | low)
        {
        }

        public uint RawValue { get; private set; }

        public ushort High
        {
            get { return (ushort) (RawValue >> 16); }
        }

        public ushort Low
        {
            get { return (ushort) RawValue; }
        }
    }
}
