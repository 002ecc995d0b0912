/*
 * Decodes the device history log from a buffer of 16-bit words into a HistoryStorage. ParseData
 * reads the record size and count from the first two words and walks fixed-stride records after
 * them. For each record it joins the two time-stamp words and passes the next 25 words to the
 * ushort ParseEntry overload. Both ParseEntry overloads wrap each raw value in a FloatParam or
 * UIntParam tagged with its ParameterNames entry and set it on a HistoryLogEntry; the RawData
 * overload also fills four more fields. Parse failures are logged, shown to the user in a message
 * box and turned into a null result.
 */
using System;
using System.Collections.Generic;
using NLog;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Logs;
using Melbeto.Communication.Modbus.DataTypes;
using Valbetra.Uvc.Rtdb.Models;
using System.Windows;

namespace Valbetra.Uvc.Configurator.DeviceLogsManager
{
    /// <summary>
    /// Класс отвечает за парсинг истории.
    /// </summary>
    public class HistoryParser
    {
        /// <summary>
        /// Builds one entry from plain word values. The order of the 25 value parameters must match
        /// the word order of a record, because ParseData passes words k+2 through k+26 by position.
        /// </summary>
        public HistoryLogEntry ParseEntry(int timeStamp,

            ushort prmRamIdxT0,
            ushort prmRamIdxT1,
            ushort prmRamIdxT2,
            ushort prmRamIdxT3,
            ushort prmRamIdxT4,
            ushort prmHalfanPow,
            ushort prmHalBypF,
            ushort prmHalBypR,
            ushort prmHalntcEnable,
            ushort prmHALDI1,
            ushort prmHALDI2,
            ushort prmHalLeft,
            ushort prmHalRight,
            ushort prmHalti1,
            ushort prmHalti2,
            ushort prmHalti3,
            ushort prmHALTI4,
            ushort prmHalPressIN1,
            ushort prmHALPressIN2,
            ushort prmHALTaho1,
            ushort prmHALTaho2,
            ushort prmTemperature1Err,
            ushort prmTemperature2Err,
            ushort prmTemperature3Err,
            ushort prmTemperature4Err)
        {

            // Which fields become FloatParam and which become UIntParam is fixed here; turning the
            // raw word into a value is left to those types.
            return new HistoryLogEntry(DateTimeConverter.UnixTimeStampToDateTime(timeStamp))
            {
                RamIdxT0 = new FloatParam(prmRamIdxT0 , ParameterNames.RamIdxT0),
                RamIdxT1 = new FloatParam(prmRamIdxT1 , ParameterNames.RamIdxT1),
                RamIdxT2 = new FloatParam(prmRamIdxT2 , ParameterNames.RamIdxT2),
                RamIdxT3 = new FloatParam(prmRamIdxT3 , ParameterNames.RamIdxT3),
                RamIdxT4 = new FloatParam(prmRamIdxT4 , ParameterNames.RamIdxT4),

                HALFAN_Pow = new UIntParam(prmHalfanPow , ParameterNames.HALFAN_Pow),
                HALByp_F = new UIntParam(prmHalBypF , ParameterNames.HALByp_F),
                HALByp_R = new UIntParam(prmHalBypR , ParameterNames.HALByp_R),
                HALNTC_Enable = new UIntParam(prmHalntcEnable , ParameterNames.HALNTC_Enable),

                HALDI1 = new UIntParam(prmHALDI1 , ParameterNames.HALDI1),
                HALDI2 = new UIntParam(prmHALDI2 , ParameterNames.HALDI2),
                HALLeft = new UIntParam(prmHalLeft , ParameterNames.HALLeft),
                HALRight = new UIntParam(prmHalRight , ParameterNames.HALRight),
                HALTI1 = new FloatParam(prmHalti1 , ParameterNames.HALTI1),
                HALTI2 = new FloatParam(prmHalti2 , ParameterNames.HALTI2),
                HALTI3 = new FloatParam(prmHalti3 , ParameterNames.HALTI3),
                HALTI4 = new FloatParam(prmHALTI4 , ParameterNames.HALTI4),
                HALPressIN1 = new FloatParam(prmHalPressIN1 , ParameterNames.HALPressIN1),
                HALPressIN2 = new FloatParam(prmHALPressIN2 , ParameterNames.HALPressIN2),
                HALTaho1 = new FloatParam(prmHALTaho1 , ParameterNames.HALTaho1),
                HALTaho2 = new FloatParam(prmHALTaho2 , ParameterNames.HALTaho2),
                Temperature1Err = new UIntParam(prmTemperature1Err , ParameterNames.Temperature1Err),
                Temperature2Err = new UIntParam(prmTemperature2Err , ParameterNames.Temperature2Err),
                Temperature3Err = new UIntParam(prmTemperature3Err , ParameterNames.Temperature3Err),
                Temperature4Err = new UIntParam(prmTemperature4Err , ParameterNames.Temperature4Err),

            };
        }

        /// <summary>
        /// Same mapping as the ushort overload for the first 25 values, taken from RawData instead
        /// of ushort, plus RamIdxRh3Corrected, RomIdxRhSetPoint, VOC and HACCO2Val at the end.
        /// </summary>
        public HistoryLogEntry ParseEntry(int timeStamp,

            RawData prmRamIdxT0,
            RawData prmRamIdxT1,
            RawData prmRamIdxT2,
            RawData prmRamIdxT3,
            RawData prmRamIdxT4,
            RawData prmHalfanPow,
            RawData prmHALBypF,
            RawData prmHALBypR,
            RawData prmHalntcEnable,
            RawData prmHALDI1,
            RawData prmHALDI2,
            RawData prmHALLeft,
            RawData prmHALRight,
            RawData prmHALTI1,
            RawData prmHALTI2,
            RawData prmHALTI3,
            RawData prmHALTI4,
            RawData prmHALPressIN1,
            RawData prmHALPressIN2,
            RawData prmHALTaho1,
            RawData prmHALTaho2,
            RawData prmTemperature1Err,
            RawData prmTemperature2Err,
            RawData prmTemperature3Err,
            RawData prmTemperature4Err,
            RawData prmRamIdxRh3Corrected,
            RawData prmRomIdxRhSetPoint,
            RawData prmVOC,
            RawData prmHACCO2Val)
        {

            // Each property on the left must stay paired with the matching ParameterNames entry on
            // the right, since the name travels with the value in the param object.
            return new HistoryLogEntry(DateTimeConverter.UnixTimeStampToDateTime(timeStamp))
            {
                RamIdxT0 = new FloatParam(prmRamIdxT0 , ParameterNames.RamIdxT0),
                RamIdxT1 = new FloatParam(prmRamIdxT1 , ParameterNames.RamIdxT1),
                RamIdxT2 = new FloatParam(prmRamIdxT2 , ParameterNames.RamIdxT2),
                RamIdxT3 = new FloatParam(prmRamIdxT3 , ParameterNames.RamIdxT3),
                RamIdxT4 = new FloatParam(prmRamIdxT4 , ParameterNames.RamIdxT4),

                HALFAN_Pow = new UIntParam(prmHalfanPow , ParameterNames.HALFAN_Pow),
                HALByp_F = new UIntParam(prmHALBypF , ParameterNames.HALByp_F),
                HALByp_R = new UIntParam(prmHALBypR , ParameterNames.HALByp_R),
                HALNTC_Enable = new UIntParam(prmHalntcEnable , ParameterNames.HALNTC_Enable),

                HALDI1 = new UIntParam(prmHALDI1 , ParameterNames.HALDI1),
                HALDI2 = new UIntParam(prmHALDI2 , ParameterNames.HALDI2),
                HALLeft = new UIntParam(prmHALLeft , ParameterNames.HALLeft),
                HALRight = new UIntParam(prmHALRight , ParameterNames.HALRight),
                HALTI1 = new FloatParam(prmHALTI1 , ParameterNames.HALTI1),
                HALTI2 = new FloatParam(prmHALTI2 , ParameterNames.HALTI2),
                HALTI3 = new FloatParam(prmHALTI3 , ParameterNames.HALTI3),
                HALTI4 = new FloatParam(prmHALTI4 , ParameterNames.HALTI4),
                HALPressIN1 = new FloatParam(prmHALPressIN1 , ParameterNames.HALPressIN1),
                HALPressIN2 = new FloatParam(prmHALPressIN2 , ParameterNames.HALPressIN2),
                HALTaho1 = new FloatParam(prmHALTaho1 , ParameterNames.HALTaho1),
                HALTaho2 = new FloatParam(prmHALTaho2 , ParameterNames.HALTaho2),
                Temperature1Err = new UIntParam(prmTemperature1Err , ParameterNames.Temperature1Err),
                Temperature2Err = new UIntParam(prmTemperature2Err , ParameterNames.Temperature2Err),
                Temperature3Err = new UIntParam(prmTemperature3Err , ParameterNames.Temperature3Err),
                Temperature4Err = new UIntParam(prmTemperature4Err , ParameterNames.Temperature4Err),
                RamIdxRh3Corrected = new UIntParam(prmRamIdxRh3Corrected , ParameterNames.RamIdxRh3Corrected),
                RomIdxRhSetPoint = new UIntParam(prmRomIdxRhSetPoint , ParameterNames.RomIdxRhSetPoint),
                VOC = new UIntParam(prmVOC , ParameterNames.VOC),
                HACCO2Val = new UIntParam(prmHACCO2Val , ParameterNames.HACCO2Val),

            };
        }

        public HistoryStorage ParseData(Word[] inputBuffer)
        {
            if (inputBuffer == null)
                return null;
            else
            {
                // Word 0 is the number of data words in a record after its two time-stamp words,
                // and word 1 goes to the header as the count. Both are read before the try, so a
                // buffer shorter than two words throws to the caller instead of reaching the
                // message box.
                int size = inputBuffer[0].Value;
                int count = inputBuffer[1].Value;
                try
                {

                    var entries = new List<HistoryLogEntry>();

                    // The header keeps the count exactly as read. The number of parsed entries can
                    // differ from it, since records are bounded by the buffer length and unwritten
                    // ones are dropped.
                    var header = new HistoryLogHeader(size, count);


                    int i = 0;
                    // Each record takes size + 2 words after the two header words. For a 62-word
                    // buffer and a size of 28, max = 60 / 30 = 2 records, starting at words 2 and
                    // 32.
                    var max = (inputBuffer.Length - 2) / (size + 2);
                    while (i < max)
                    {
                        int k = 2 + (i * (size + 2));
                        // A record is always read up to word k + 26 whatever the size, so the loop
                        // stops once that word would lie past the end. For the second record
                        // above, 32 + 26 = 58 is still inside the 62 words.
                        if (k + 26 >= inputBuffer.Length)
                        {
                            break;
                        }
                        ushort lowWord = inputBuffer[k].Value;
                        // The word at k is the low half and the word at k + 1 the high half. The
                        // shift is done in int, so when both halves are 0xFFFF the result is -1.
                        int timeStamp = inputBuffer[k + 1].Value << 16 | lowWord;

                        //time stamp = -1 не записано в память 
                        if (timeStamp != -1)
                            entries.Add(ParseEntry(
                                timeStamp,
                                             inputBuffer[k + 2].Value,
                                             inputBuffer[k + 3].Value,
                                             inputBuffer[k + 4].Value,
                                             inputBuffer[k + 5].Value,
                                             inputBuffer[k + 6].Value,
                                             inputBuffer[k + 7].Value,
                                             inputBuffer[k + 8].Value,
                                             inputBuffer[k + 9].Value,
                                             inputBuffer[k + 10].Value,
                                             inputBuffer[k + 11].Value,
                                             inputBuffer[k + 12].Value,
                                             inputBuffer[k + 13].Value,
                                             inputBuffer[k + 14].Value,
                                             inputBuffer[k + 15].Value,
                                             inputBuffer[k + 16].Value,
                                             inputBuffer[k + 17].Value,
                                             inputBuffer[k + 18].Value,
                                             inputBuffer[k + 19].Value,
                                             inputBuffer[k + 20].Value,
                                             inputBuffer[k + 21].Value,
                                             inputBuffer[k + 22].Value,
                                             inputBuffer[k + 23].Value,
                                             inputBuffer[k + 24].Value,
                                             inputBuffer[k + 25].Value,
                                             inputBuffer[k + 26].Value));
                        // i advances for skipped records too, so unwritten slots keep their place
                        // in the stride and later records are not shifted.
                        i++;
                    }
                    return new HistoryStorage(header, entries);
                }
                catch (Exception ex)
                {
                    // The shown text is the resource message followed by the exception message.
                    // The method then returns null, as it does for a null buffer.
                    LogManager.GetCurrentClassLogger().Error<Exception>("Hystory log parse error", ex);
                    MessageBox.Show(
                                    Resources.ErrorMessage_HystoryLogCanNotParse + ex.Message,
                                    Resources.ErrorMessageDialogTitel,
                                    MessageBoxButton.OK);
                    return null;
                }
            }
        }
    }
}
