using System.Collections.Generic;

namespace Valbetra.Uvc.Core
{
    /// <summary>
    /// A part that listens to application events through its informed objects.
    /// </summary>
    public interface IObserver
    {
        IEnumerable<IInformedObject> InformedObjects { get; }
    }
}
