/*
 * Turns a history log storage into CSV text returned in a StringBuilder.
 */
using System.Text;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.Utils
{
    public interface IHistoryLogCsvConverter
    {
        StringBuilder Convert(IHistoryStorage storage);
    }
}
