/*
 * Base event data with no members, extended by the load-progress and load-started arguments.
 */
using System;

namespace Valbetra.Uvc.Core
{
    public class InformedEventArgs : EventArgs
    {
    }
}
