using System;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Rtdb
{
    /// <summary>
    /// One parameter of the real-time database with its latest value from the board.
    /// </summary>
    public interface IRtdbRow
    {
        ParameterNames Name { get; }

        IRtdbConfigEntry Config { get; }

        /// <summary>
        /// The typed value; 0 until the board's value arrives.
        /// </summary>
        object Data { get; }

        RawData Raw { get; }

        /// <summary>
        /// Raised on every update, also when the value stays the same.
        /// </summary>
        event Action<IRtdbRow> Changed;
    }
}
