/*
 * Turns history log entries into chart samples and chart samples into plotted values. CreateData
 * reads each parameter of a HistoryLogEntry, clamps temperatures, voltages and tachometer readings
 * to fixed ranges, and maps missing nullable readings to 0. NormalizeData then converts that
 * ChartDataModel into a ChartNormalDataModel: analog values pass through, while flags and error
 * codes become numbers raised by a fixed offset per series. CreateRandomData fills a
 * ChartDataModel with random values in the same ranges, drawing from one shared Random.
 */
using Valbetra.Uvc.Rtdb.Config;
using Valbetra.Uvc.Rtdb.Logs;
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public static class ChartDataFactory
    {
        /// <summary>
        /// One generator shared by all CreateRandomData calls, so successive samples continue the
        /// same sequence.
        /// </summary>
        private static readonly Random random = new Random();
        /// <summary>
        /// Scales the random humidity, set point, VOC and CO2 values to [0, 10000).
        /// </summary>
        public const int ChartMaxValue = 10000;
        public const int ChartMinValue = 0;

        /// <summary>
        /// Temperature clamp limits for ConvertToTemp; random temperatures use only the upper
        /// limit, so they fall in [0, 100).
        /// </summary>
        public const double MaxTemper = 100d;
        public const double MinTemper = -35d;
        /// <summary>
        /// Voltage clamp limits for the HALTI and HALPressIN readings.
        /// </summary>
        public const double MaxVolt = 3.3d;
        public const double MinVolt = 0d;

        /// <summary>
        /// Humidity, set point, VOC and CO2 are copied without any conversion.
        /// </summary>
        public static ChartNormalDataModel NormalizeData(ChartDataModel cdm)
        {
            // The offsets give each discrete series its own band. A flag is 0 or 1, so HALFAN_Pow
            // plots at 1 or 2, HALByp_F at 3 or 4, and so on up to HALRight at 15 or 16. Error
            // codes 0 to 3, as CreateRandomData draws them, put Temperature1Err in 1..4,
            // Temperature2Err in 5..8, up to 13..16.
            ChartNormalDataModel ret = new ChartNormalDataModel()
            {
                RamIdxT0 = NormalTemp(cdm.RamIdxT0),
                RamIdxT1 = NormalTemp(cdm.RamIdxT1),
                RamIdxT2 = NormalTemp(cdm.RamIdxT2),
                RamIdxT3 = NormalTemp(cdm.RamIdxT3),
                RamIdxT4 = NormalTemp(cdm.RamIdxT4),
                HALTI1 = NormalVoltage(cdm.HALTI1),
                HALTI2 = NormalVoltage(cdm.HALTI2),
                HALTI3 = NormalVoltage(cdm.HALTI3),
                HALTI4 = NormalVoltage(cdm.HALTI4),
                HALPressIN1 = NormalVoltage(cdm.HALPressIN1),
                HALPressIN2 = NormalVoltage(cdm.HALPressIN2),
                HALTaho1 = NormalTaho(cdm.HALTaho1),
                HALTaho2 = NormalTaho(cdm.HALTaho2),
                Temperature1Err = NormalError(cdm.Temperature1Err) + 1,
                Temperature2Err = NormalError(cdm.Temperature2Err) + 5,
                Temperature3Err = NormalError(cdm.Temperature3Err) + 9,
                Temperature4Err = NormalError(cdm.Temperature4Err) + 13,

                HALFAN_Pow = NormalBool(cdm.HALFAN_Pow) + 1,
                HALByp_F = NormalBool(cdm.HALByp_F) + 3,
                HALByp_R = NormalBool(cdm.HALByp_R) + 5,
                HALNTC_Enable = NormalBool(cdm.HALNTC_Enable) + 7,

                HALDI1 = NormalBool(cdm.HALDI1) + 9,
                HALDI2 = NormalBool(cdm.HALDI2) + 11,
                HALLeft = NormalBool(cdm.HALLeft) + 13,
                HALRight = NormalBool(cdm.HALRight) + 15,

                RamIdxRh3Corrected = cdm.RamIdxRh3Corrected,
                RomIdxRhSetPoint = cdm.RomIdxRhSetPoint,
                VOC = cdm.VOC,
                HACCO2Val = cdm.HACCO2Val


        };
            // Carries the source sample's time over to the normalized point.
            ret.SetTimeStamp(cdm.TimeStamp);
            return ret;
        }

        /// <summary>
        /// Returns the value unchanged; temperatures from CreateData are already clamped by
        /// ConvertToTemp.
        /// </summary>
        public static double NormalTemp(double temp)
        {
            return temp;
        }

        /// <summary>
        /// Returns the value unchanged; limiting happens earlier in ConvertToVoltage.
        /// </summary>
        public static double NormalVoltage(double volt)
        {
            return volt;
        }

        /// <summary>
        /// Maps true to 1 and false to 0, the base to which NormalizeData adds each flag's offset.
        /// </summary>
        public static double NormalBool(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// Uses the enum's underlying integer, e.g. an error stored as 2 becomes 2.0 before its
        /// offset is added.
        /// </summary>
        public static double NormalError(TemperatureErrors error)
        {
            return Convert.ToDouble((int)error);
        }

        /// <summary>
        /// Returns the value unchanged; ConvertToTaho already limits it to 0..5000.
        /// </summary>
        public static double NormalTaho(double value)
        {
            return value;
        }


        /// <summary>
        /// Next(4) excludes 4, so error codes are 0 to 3; each flag is true with probability about
        /// one half.
        /// </summary>
        internal static ChartDataModel CreateRandomData()
        {
            return new ChartDataModel()
            {
                TimeStamp = DateTime.Now,
                RamIdxT0 = random.NextDouble()*MaxTemper,
                RamIdxT1 = random.NextDouble() * MaxTemper,
                RamIdxT2 = random.NextDouble() * MaxTemper,
                RamIdxT3 = random.NextDouble() * MaxTemper,
                RamIdxT4 = random.NextDouble() * MaxTemper,
                HALTI1 = random.NextDouble() * MaxVolt,
                HALTI2 = random.NextDouble() * MaxVolt,
                HALTI3 = random.NextDouble() * MaxVolt,
                HALTI4 = random.NextDouble() * MaxVolt,
                HALPressIN1 = random.NextDouble() * MaxVolt,
                HALPressIN2 = random.NextDouble() * MaxVolt,
                HALTaho1 = random.NextDouble() * 5000,
                HALTaho2 = random.NextDouble() * 5000,
                Temperature1Err = (TemperatureErrors)random.Next(4),
                Temperature2Err = (TemperatureErrors)random.Next(4),
                Temperature3Err = (TemperatureErrors)random.Next(4),
                Temperature4Err = (TemperatureErrors)random.Next(4),
                HALFAN_Pow = random.NextDouble() > 0.5,
                HALByp_F = random.NextDouble() > 0.5,
                HALByp_R = random.NextDouble() > 0.5,
                HALNTC_Enable = random.NextDouble() > 0.5,

                HALDI1 = random.NextDouble() > 0.5,
                HALDI2 = random.NextDouble() > 0.5,
                HALLeft = random.NextDouble() > 0.5,
                HALRight = random.NextDouble() > 0.5,

                RamIdxRh3Corrected = random.NextDouble() * ChartMaxValue,
                RomIdxRhSetPoint = random.NextDouble() * ChartMaxValue,
                VOC = random.NextDouble() * ChartMaxValue,
                HACCO2Val = random.NextDouble() * ChartMaxValue



            };
        }

        public static ChartDataModel CreateData(HistoryLogEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");
            // Nullable readings become 0 when absent; the others go through the clamping
            // converters below.
            return new ChartDataModel()
            {
                TimeStamp = entry.TimeStamp,
                RamIdxT0 = ConvertToTemp(entry.RamIdxT0),
                RamIdxT1 =  ConvertToTemp(entry.RamIdxT1),
                RamIdxT2 =ConvertToTemp(entry.RamIdxT2),
                RamIdxT3 =  ConvertToTemp(entry.RamIdxT3),
                RamIdxT4 =  ConvertToTemp(entry.RamIdxT4),
                HALTI1 = ConvertToVoltage(entry.HALTI1),
                HALTI2 =  ConvertToVoltage(entry.HALTI2),
                HALTI3  =ConvertToVoltage(entry.HALTI3),
                HALTI4 =  ConvertToVoltage(entry.HALTI4),
                HALPressIN1 = ConvertToVoltage(entry.HALPressIN1),
                HALPressIN2 =  ConvertToVoltage(entry.HALPressIN2),
                HALTaho1 = ConvertToTaho(entry.HALTaho1),
                HALTaho2 =  ConvertToTaho(entry.HALTaho2),
                Temperature1Err = ConvertToTempError(entry.Temperature1Err),
                Temperature2Err = ConvertToTempError(entry.Temperature2Err),
                Temperature3Err = ConvertToTempError(entry.Temperature3Err),
                Temperature4Err = ConvertToTempError(entry.Temperature4Err),
                HALFAN_Pow = ConvertToBool(entry.HALFAN_Pow),
                HALByp_F = ConvertToBool(entry.HALByp_F),
                HALByp_R = ConvertToBool(entry.HALByp_R),
                HALNTC_Enable = ConvertToBool(entry.HALNTC_Enable),

                HALDI1 = ConvertToBool(entry.HALDI1),
                HALDI2  =ConvertToBool(entry.HALDI2),
                HALLeft = ConvertToBool(entry.HALLeft),
                HALRight = ConvertToBool(entry.HALRight),

                RamIdxRh3Corrected = entry.RamIdxRh3Corrected == null? 0 : entry.RamIdxRh3Corrected.Value,
                RomIdxRhSetPoint = entry.RomIdxRhSetPoint == null? 0 : entry.RomIdxRhSetPoint.Value,
                VOC = entry.VOC == null? 0 : entry.VOC.Value,
                HACCO2Val = entry.HACCO2Val == null? 0 : entry.HACCO2Val.Value
            };
        }
        /// <summary>
        /// Any nonzero raw value counts as true, e.g. 1 and 255 both give true.
        /// </summary>
        public static bool ConvertToBool(UIntParam prm)
        {
            return prm.Value != 0;
        }
        /// <summary>
        /// A C# cast keeps numbers that match no named enum member.
        /// </summary>
        public static TemperatureErrors ConvertToTempError(UIntParam prm)
        {
            return (TemperatureErrors)prm.Value;
        }
        /// <summary>
        /// Clamps to 0..5000, e.g. 6200 becomes 5000 and -3 becomes 0.
        /// </summary>
        public static double ConvertToTaho(FloatParam prm)
        {
            float val = prm.Value;
            if (val > 5000)
                return 5000;
            if (val < 0)
                return 0;
            return val;
        }
        /// <summary>
        /// Clamps to MinVolt..MaxVolt, e.g. 4.1 gives 3.3 and -0.2 gives 0.
        /// </summary>
        public static double ConvertToVoltage(FloatParam prm)
        {
            float val = prm.Value;
            if (val > MaxVolt)
                return MaxVolt ;
            if (val < MinVolt)
                return MinVolt;
            return val;

        }
        /// <summary>
        /// Clamps to MinTemper..MaxTemper, e.g. 120 gives 100 and -40 gives -35. A NaN fails both
        /// comparisons and is returned as NaN.
        /// </summary>
        public static double ConvertToTemp(FloatParam prm)
        {
            float val = prm.Value;
            if (val > MaxTemper)
                return MaxTemper;
            if (val < MinTemper)
                return MinTemper;
            return val;
        }
    }
}
