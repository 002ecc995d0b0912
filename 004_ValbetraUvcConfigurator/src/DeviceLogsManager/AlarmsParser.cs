/*
 * Decodes an alarm log, read as Modbus words, into a header and timestamped alarm entries.
 * ParseData unpacks the words to bytes and reads two 32-bit header values, the current entry index
 * and the maximum entry count. It then walks 5-byte records, each a 4-byte Unix timestamp and a
 * status byte, through ParseEntry. Any parsing exception is logged and yields null.
 */
using System;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb.Logs;
using Melbeto.Communication.Modbus.DataTypes;
using NLog;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    public class AlarmsParser
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The low four bits give the alarm id and bit 4 gives the in-alarm flag, so a value of
        /// 0x13 gives id 3, in alarm; higher bits are ignored.
        /// </summary>
        public AlarmLogEntry ParseEntry(int timeStamp, UInt16 value)
        {
            int alarmId = value & 0b1111;
            bool isInAlarm = 
                Convert.ToBoolean((value >> 4) & 0b1)
                ;
            return new AlarmLogEntry(DateTimeConverter.UnixTimeStampToDateTime(timeStamp), (AlarmId) alarmId, isInAlarm);
        }

        public AlarmStorage ParseData(Word[] inputBuffer)
        {
            if (inputBuffer == null) return null;
            AlarmLogEntry[] resultLog;
            AlarmLogHeader alarmLogHeader;
            try
            {
                var buffer = new byte[inputBuffer.Length*2];

                for (int i = 0; i < inputBuffer.Length; i++)
                {
                    Array.Copy(BitConverter.GetBytes((UInt16) inputBuffer[i]), 0, buffer, i*2, 2);
                }


                int bufferPosition = 0;
                // Each header value spans two words, low word first: words 5 and 1 give 5 + 65536
                // = 65541.
                int currentEntry = (UInt16) inputBuffer[bufferPosition] + 65536*(UInt16) inputBuffer[bufferPosition + 1];
                bufferPosition += 2;
                int maxEntries = (UInt16) inputBuffer[bufferPosition] + 65536*(UInt16) inputBuffer[bufferPosition + 1];
                // From here bufferPosition counts bytes, and entries start at byte 8, just after
                // the four header words.
                bufferPosition = 8;
                // A zero maximum returns storage holding a null header and null entries, not null
                // itself.
                if (maxEntries != 0)
                {
                    // Only a maximum of exactly 100 is read as wrapped, with slots sized by the
                    // buffer: 4 header words plus 250 entry words give (508 - 8) / 5 = 100. Any
                    // other maximum reads just the first currentEntry records.
                    if (maxEntries == 100)
                    {
                        var count = (buffer.Length - 8)/5;
                        resultLog = new AlarmLogEntry[count];

                        // The log has wrapped: entries from the current index to the end are read
                        // here, each into its own slot; the loop below reads those before it.
                        bufferPosition = 8 + currentEntry*5;
                        for (int i = currentEntry; i < count; i++)
                        {
                            int timeStamp = BitConverter.ToInt32(buffer, bufferPosition);
                            bufferPosition += 4;
                            byte v = buffer[bufferPosition++];
                            resultLog[i] = ParseEntry(timeStamp, v);
                        }
                        bufferPosition = 8;
                    }
                    else
                    {
                        resultLog = new AlarmLogEntry[currentEntry];
                    }

                    alarmLogHeader = new AlarmLogHeader(currentEntry, maxEntries);

                    // The first currentEntry entries are read in buffer order into slots 0 and
                    // up.
                    for (int i = 0; i < currentEntry; i++)
                    {
                        int timeStamp = BitConverter.ToInt32(buffer, bufferPosition);
                        bufferPosition += 4;
                        byte v = buffer[bufferPosition++];
                        resultLog[i] = ParseEntry(timeStamp, v);
                    }
                }
                else
                {
                    resultLog = null;
                    alarmLogHeader = null;
                }

            }
            catch (Exception e)
            {
                logger.Error("Alarm parsing error", e);
                return null;
            }
            return new AlarmStorage(alarmLogHeader, resultLog);
        }
    }
}
