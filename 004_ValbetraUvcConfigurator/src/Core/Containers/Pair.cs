/*
 * A mutable holder for two values of independent types, both settable after construction.
 */
namespace Valbetra.Uvc.Core.Containers
{
    public class Pair<T1, T2>
    {
        public T1 First { get; set; }

        public T2 Second { get; set; }
    }
}
