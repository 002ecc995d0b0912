/*
 * Turns the calibration log, read from the device as 16-bit words, into a CalibrationStorage
 * holding a header and its entries. ParseData flattens the words into bytes and takes the first
 * byte as the record count. It then decodes that many packed 9-byte records and hands each
 * record's fields to ParseEntry, which converts the time stamp and builds the entry. A null
 * buffer, an empty count or any decoding failure yields null rather than an exception.
 */
using System;
using System.Text;
using Valbetra.Uvc.Rtdb.Logs;
using Melbeto.Communication.Modbus.DataTypes;
using Valbetra.Uvc.Core;
using NLog;
using System.Windows;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    /// <summary>
    /// Класс отвечает за парсинг протокола калибровки.
    /// </summary>
    class CalibrationParser
    {

        /// <summary>
        /// Обработка записи.
        /// </summary>
        /// <param name="timeStamp">Метка времени записи.</param>
        /// <param name="inletSpeed">Скорость приточного вентилятора.</param>
        /// <param name="exhaustSpeed">Скорость вытяжного вентилятора.</param>
        /// <param name="status">Статус калибровки.</param>
        /// <returns>Запись протокола.</returns>
        public CalibrationLogEntry ParseEntry(int timeStamp,
            ushort inletSpeed,
            ushort exhaustSpeed,
            ushort status
            )
        {
            return new CalibrationLogEntry(DateTimeConverter.UnixTimeStampToDateTime(timeStamp), inletSpeed, exhaustSpeed, status);
        }



        public CalibrationStorage ParseData(Word[] inputBuffer)
        {
            if (inputBuffer == null)
                return null;

            // Each word gives two bytes, so the byte image is twice the word count.
            var input = new byte[inputBuffer.Length * 2];
            CalibrationLogHeader header;
            CalibrationLogEntry[] records;
            try
            {
                for (int i = 0; i < inputBuffer.Length; i++)
                {
                    // BitConverter writes bytes in the machine's byte order, so on little-endian
                    // hosts the low byte of each word comes first; byte offsets below run across
                    // word boundaries.
                    Array.Copy(BitConverter.GetBytes((UInt16)inputBuffer[i]), 0, input, i * 2, 2);
                }

                //Считываем значение счетчика записей.
                int index = 0;
                byte recordsCount = input[index++];
                // A zero count also means there is nothing to decode, so both values give null
                // instead of an empty storage.
                if (recordsCount == 0xFF || recordsCount == 0) //прочитанный байт 0xFF - память пуста 
                    return null;

                header = new CalibrationLogHeader(recordsCount);
                //Считываем столько записей сколько доступно.
                records = new CalibrationLogEntry[recordsCount];
                // Each record is 9 bytes starting after the count byte, so record j begins at byte
                // 1 + 9*j; a count of 3 reads bytes 1 to 27.
                for (int j = 0; j < recordsCount; j++)
                {

                    var timeStamp = BitConverter.ToInt32(input, index); index += 4;
                    var inletSpeed = BitConverter.ToUInt16(input, index); index += 2;
                    var exhaustSpeed = BitConverter.ToUInt16(input, index); index += 2;

                    // The status is a single byte, widened to ushort for ParseEntry.
                    records[j] = ParseEntry(timeStamp, inletSpeed, exhaustSpeed, (input[index++]) );
                }
            }
            catch
            {
                // A count larger than the buffer holds makes BitConverter or the index throw past
                // the end, and that gives null like any other failure.
                return null;
            }

            return new CalibrationStorage(header, records);
        }

    }
}
