using System;

namespace Valbetra.Uvc.Core
{
    /// <summary>
    /// The board counts local wall-clock time in seconds since 1970-01-01, with no time zone.
    /// </summary>
    public static class DateTimeConverter
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

        public static DateTime UnixTimeStampToDateTime(double timeStamp)
        {
            return Epoch.AddSeconds(timeStamp);
        }

        public static int ConvertToUnixTimestamp(DateTime date)
        {
            return (int) (date - Epoch).TotalSeconds;
        }
    }
}
