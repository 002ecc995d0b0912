/*
 * Holds the records read from the board's three logs: alarm, calibration and history. Alarm and
 * calibration entries are fixed at construction. A history entry gets only its time stamp in the
 * constructor, and each measured value is filled in later through a setter.
 */
using System;

namespace Valbetra.Uvc.Rtdb.Logs
{
    public class AlarmLogEntry
    {
        public AlarmLogEntry(DateTime timeStamp, AlarmId id, bool acknowledge)
        {
            TimeStamp = timeStamp;
            Id = id;
            Acknowledge = acknowledge;
        }

        public DateTime TimeStamp { get; private set; }

        public AlarmId Id { get; private set; }

        public bool Acknowledge { get; private set; }
    }

    public class CalibrationLogEntry
    {
        /// <summary>
        /// Status is kept whole, so test the result bit with Status &amp; 1: a status of 3 gives 1,
        /// failed, and 2 gives 0, ok.
        /// </summary>
        public CalibrationLogEntry(DateTime timeStamp, int inletSpeed, int exhaustSpeed, int status)
        {
            TimeStamp = timeStamp;
            InletSpeed = inletSpeed;
            ExhaustSpeed = exhaustSpeed;
            Status = status;
        }

        public DateTime TimeStamp { get; private set; }

        public int InletSpeed { get; private set; }

        public int ExhaustSpeed { get; private set; }

        /// <summary>
        /// Bit 0 is the result: 0 ok, 1 failed.
        /// </summary>
        public int Status { get; private set; }
    }

    /// <summary>
    /// One sample of the history log or of the live monitoring. A log record carries no RH, VOC
    /// or CO2, so those stay null in entries read from the log.
    /// </summary>
    public class HistoryLogEntry
    {
        /// <summary>
        /// Only the time stamp is required here; the sampled values are set afterwards, so a reader
        /// must allow for any of them being unset.
        /// </summary>
        public HistoryLogEntry(DateTime timeStamp)
        {
            TimeStamp = timeStamp;
        }

        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// The RamIdxT, HALTI, pressure and Taho values are floats; the HAL digital, enable and
        /// temperature error values are unsigned.
        /// </summary>
        public FloatParam RamIdxT0 { get; set; }
        public FloatParam RamIdxT1 { get; set; }
        public FloatParam RamIdxT2 { get; set; }
        public FloatParam RamIdxT3 { get; set; }
        public FloatParam RamIdxT4 { get; set; }
        public UIntParam HALFAN_Pow { get; set; }
        public UIntParam HALByp_F { get; set; }
        public UIntParam HALByp_R { get; set; }
        public UIntParam HALNTC_Enable { get; set; }
        public UIntParam HALDI1 { get; set; }
        public UIntParam HALDI2 { get; set; }
        public UIntParam HALLeft { get; set; }
        public UIntParam HALRight { get; set; }
        public FloatParam HALTI1 { get; set; }
        public FloatParam HALTI2 { get; set; }
        public FloatParam HALTI3 { get; set; }
        public FloatParam HALTI4 { get; set; }
        public FloatParam HALPressIN1 { get; set; }
        public FloatParam HALPressIN2 { get; set; }
        public FloatParam HALTaho1 { get; set; }
        public FloatParam HALTaho2 { get; set; }
        public UIntParam Temperature1Err { get; set; }
        public UIntParam Temperature2Err { get; set; }
        public UIntParam Temperature3Err { get; set; }
        public UIntParam Temperature4Err { get; set; }
        public UIntParam RamIdxRh3Corrected { get; set; }
        public UIntParam RomIdxRhSetPoint { get; set; }
        public UIntParam VOC { get; set; }
        public UIntParam HACCO2Val { get; set; }
    }
}
