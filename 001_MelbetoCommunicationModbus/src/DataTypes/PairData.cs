namespace Melbeto.Communication.Modbus.DataTypes
{
    /// <summary>
    /// A high and a low part, such as the two bytes of a register.
    /// </summary>
    public sealed class PairData<T1, T2>
    {
        public PairData(T1 high, T2 low)
        {
            High = high;
            Low = low;
        }

        public T1 High { get; private set; }

        public T2 Low { get; private set; }
    }
}
