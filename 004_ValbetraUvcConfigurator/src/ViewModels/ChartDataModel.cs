/*
 * Holds one time-stamped chart sample as plain settable properties, with no logic of its own.
 * ChartDataFactory fills it from a history log entry or with random values. NormalizeData reads it
 * back field by field, so a property added here reaches ChartNormalDataModel only if NormalizeData
 * copies it.
 */
using Valbetra.Uvc.Rtdb.Config;
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class ChartDataModel
    {
        public DateTime TimeStamp { get; set; }
        public double RamIdxT0 { get; set; }
        public double RamIdxT1 { get; set; }
        public double RamIdxT2 { get; set; }
        public double RamIdxT3 { get; set; }
        public double RamIdxT4 { get; set; }
        public double HALTI1 { get; set; }
        public double HALTI2 { get; set; }
        public double HALTI3 { get; set; }
        public double HALTI4 { get; set; }
        public double HALPressIN1 { get; set; }
        public double HALPressIN2 { get; set; }
        public double HALTaho1 { get; set; }
        public double HALTaho2 { get; set; }
        
        public TemperatureErrors Temperature1Err { get; set; }
        public TemperatureErrors Temperature2Err { get; set; }
        public TemperatureErrors Temperature3Err { get; set; }
        public TemperatureErrors Temperature4Err { get; set; }

        public bool HALFAN_Pow { get; set; }
        public bool HALByp_F { get; set; }
        public bool HALByp_R { get; set; }
        public bool HALNTC_Enable { get; set; }

        public bool HALDI1 { get; set; }
        public bool HALDI2 { get; set; }
        public bool HALLeft { get; set; }
        public bool HALRight { get; set; }

        /// <summary>
        /// CreateData stores 0 here when the entry has no value, so 0 can mean either a zero
        /// reading or no reading.
        /// </summary>
        public double RamIdxRh3Corrected { get; set; }

        public double RomIdxRhSetPoint { get; set; }
        public double VOC { get; set; }
        public double HACCO2Val { get; set; }
    }
}
