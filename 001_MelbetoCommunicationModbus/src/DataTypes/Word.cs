/*
 * Wraps one 16-bit register value in an immutable struct. It compares by value against other
 * instances and against plain ints, and converts back to int or ushort only by explicit cast.
 */
namespace Melbeto.Communication.Modbus.DataTypes
{
    /// <summary>
    /// A 16-bit register value. Built from an int, it keeps the low 16 bits, so a negative short
    /// such as -1 becomes 0xFFFF.
    /// </summary>
    public struct Word
    {
        private readonly ushort value;

        public Word(int value)
        {
            this.value = unchecked((ushort) value);
        }

        public ushort Value
        {
            get { return value; }
        }

        public static explicit operator int(Word w)
        {
            return w.value;
        }

        public static explicit operator ushort(Word w)
        {
            return w.value;
        }

        public static bool operator ==(Word a, Word b)
        {
            return a.value == b.value;
        }

        public static bool operator !=(Word a, Word b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compares the ushort widened to int, so a Word built from -1 holds 65535 and equals 65535
        /// but not -1.
        /// </summary>
        public static bool operator ==(Word a, int b)
        {
            return a.value == b;
        }

        public static bool operator !=(Word a, int b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Word && (Word) obj == this;
        }

        public override int GetHashCode()
        {
            // The hash is the register itself, which agrees with Equals because equal registers
            // give equal hashes.
            return value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}
