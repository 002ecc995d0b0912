/*
 * Holds one point of a chart: a time stamp plus a flat set of readings, each a double property
 * over its own field. The time is set as a pair through SetTimeStamp, which fills both the full
 * DateTime and the text. Each reading is set on its own by the code that builds the sample.
 */
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// One chart sample. Properties raise no change notification, so changing a sample after it is
    /// shown does not refresh the view. Every reading starts at 0, so an unset one plots as 0, not
    /// as a gap.
    /// </summary>
    public class ChartNormalDataModel
    {

        /// <summary>
        /// Holds the default DateTime until SetTimeStamp runs. DateTime.MinValue equals
        /// default(DateTime), so the placeholder check treats that value as no time too.
        /// </summary>
        private DateTime timeStampValue;
        /// <summary>
        /// Null until SetTimeStamp is called, so a new sample has no text at all, not the
        /// placeholder.
        /// </summary>
        private string timeStamp;
        private double ramIdxT0;
        private double ramIdxT1;
        private double ramIdxT2;
        private double ramIdxT3;
        private double ramIdxT4;
        private double halTI1;

        /// <summary>
        /// This is the only way to set the two time properties, which keeps the text and the value
        /// in step.
        /// </summary>
        public void SetTimeStamp(DateTime dt)
        {
            // HH gives the hour with two digits, so 09:03:07 keeps its leading zero. The ':' in
            // the format is the current culture's time separator, so the text can differ under
            // another culture.
            TimeStampValue = dt;
            // DateTime.MinValue marks a sample with no time and shows the placeholder. Otherwise
            // only the 24-hour clock part is kept, so 14:05:09 on different days gives the same
            // text. TimeStampValue keeps the full date.
            TimeStamp = dt == DateTime.MinValue ? "--:--:--" : dt.ToString("HH:mm:ss");
        }

        public DateTime TimeStampValue
        {
            get => timeStampValue;
            private set => timeStampValue = value;
        }

        public string TimeStamp
        {
            get => timeStamp;
            private set => timeStamp = value;
        }

        /// <summary>
        /// Setters store the value unchanged: no range check, rounding or unit conversion is done
        /// here, so readings keep the units of the code that fills them.
        /// </summary>
        public double RamIdxT0
        {
            get => ramIdxT0;
            set => ramIdxT0 = value;
        }

        public double RamIdxT1
        {
            get => ramIdxT1;
            set => ramIdxT1 = value;
        }

        public double RamIdxT2
        {
            get => ramIdxT2;
            set => ramIdxT2 = value;
        }

        public double RamIdxT3
        {
            get => ramIdxT3;
            set => ramIdxT3 = value;
        }

        public double RamIdxT4
        {
            get => ramIdxT4;
            set => ramIdxT4 = value;
        }

        public double HALTI1
        {
            get => halTI1;
            set => halTI1 = value;
        }

        /// <summary>
        /// Fields are declared in groups near the properties they back; where they sit does not
        /// change behaviour.
        /// </summary>
        private double halTI2;
        private double halTI3;
        private double halTI4;
        private double halPressIN1;
        private double halPressIN2;
        private double halTaho1;
        private double halTaho2;

        public double HALTI2
        {
            get => halTI2;
            set => halTI2 = value;
        }

        public double HALTI3
        {
            get => halTI3;
            set => halTI3 = value;
        }

        public double HALTI4
        {
            get => halTI4;
            set => halTI4 = value;
        }

        public double HALPressIN1
        {
            get => halPressIN1;
            set => halPressIN1 = value;
        }

        public double HALPressIN2
        {
            get => halPressIN2;
            set => halPressIN2 = value;
        }

        public double HALTaho1
        {
            get => halTaho1;
            set => halTaho1 = value;
        }

        public double HALTaho2
        {
            get => halTaho2;
            set => halTaho2 = value;
        }

        /// <summary>
        /// These fields back the error, output and input readings that follow. Each property reads
        /// and writes its field directly, with no logic in between.
        /// </summary>
        private double temperature1Err;
        private double temperature2Err;
        private double temperature3Err;
        private double temperature4Err;
        private double halFanPow;
        private double halBypF;
        private double halBypR;
        private double halNtcEnable;
        private double halDI1;
        private double halDI2;
        private double halLeft;
        private double halRight;
        private double ramIdxRh3Corrected;
        private double romIdxRhSetPoint;
        private double voc;

        public double Temperature1Err
        {
            get => temperature1Err;
            set => temperature1Err = value;
        }

        public double Temperature2Err
        {
            get => temperature2Err;
            set => temperature2Err = value;
        }

        public double Temperature3Err
        {
            get => temperature3Err;
            set => temperature3Err = value;
        }

        public double Temperature4Err
        {
            get => temperature4Err;
            set => temperature4Err = value;
        }

        public double HALFAN_Pow
        {
            get => halFanPow;
            set => halFanPow = value;
        }

        public double HALByp_F
        {
            get => halBypF;
            set => halBypF = value;
        }

        public double HALByp_R
        {
            get => halBypR;
            set => halBypR = value;
        }

        public double HALNTC_Enable
        {
            get => halNtcEnable;
            set => halNtcEnable = value;
        }

        public double HALDI1
        {
            get => halDI1;
            set => halDI1 = value;
        }

        public double HALDI2
        {
            get => halDI2;
            set => halDI2 = value;
        }

        public double HALLeft
        {
            get => halLeft;
            set => halLeft = value;
        }

        public double HALRight
        {
            get => halRight;
            set => halRight = value;
        }

        public double RamIdxRh3Corrected
        {
            get => ramIdxRh3Corrected;
            set => ramIdxRh3Corrected = value;
        }

        public double RomIdxRhSetPoint
        {
            get => romIdxRhSetPoint;
            set => romIdxRhSetPoint = value;
        }

        public double VOC
        {
            get => voc;
            set => voc = value;
        }

        public double HACCO2Val
        {
            get => hacCo2Val;
            set => hacCo2Val = value;
        }

        /// <summary>
        /// Declared after the property that uses it. C# fields are in scope across the whole class,
        /// so the order does not matter.
        /// </summary>
        private double hacCo2Val;
    }
}
