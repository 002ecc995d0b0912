using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Valbetra.Uvc.Core.Containers
{
    /// <summary>
    /// A copy made at construction that can't be changed, so another thread may read it safely.
    /// </summary>
    public class ReadOnlyArray<T> : IEnumerable<T>
    {
        private readonly T[] elements;

        public ReadOnlyArray(IEnumerable<T> elements)
        {
            this.elements = elements.ToArray();
        }

        public int Length
        {
            get { return elements.Length; }
        }

        public T this[int index]
        {
            get { return elements[index]; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>) elements).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
