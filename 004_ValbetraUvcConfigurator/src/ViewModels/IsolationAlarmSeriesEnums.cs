/*
 * Enumerations for house isolation quality, monitoring alarm bits and chart series kinds.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Logs;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.ViewModels {
	public enum IsolationOfHouseKind { Good = 0, Poor = 1 }

    /// <summary>
    /// Each alarm is a distinct single bit, listed out of bit order, so several combine with
    /// bitwise OR: T1Error | RHError gives 0x11.
    /// </summary>
    [Flags]
	public enum MonitoringAlarms {
		ExtractFanError = 0x20,
		SupplyFanError = 0x40,
		BypassDamperError = 0x8000,
		T1Error = 0x1,
		T2Error = 0x2,
		T3Error = 0x4,
		T4Error = 0x8,
		T5Error = 0x1000,
		RHError = 0x10,
		T1TooSmall = 0x200,
		T2TooSmall = 0x100,
		T1_2_3_4Fire = 0x80,
		T5Fire = 0x2000,
		VocAlarm = 0x400
	}

	/// <summary>
	/// Only RamIdxT0 has an explicit value, so the rest count up by one in declaration order:
	/// RamIdxT4 is 4, VOC is 27 and HACCO2Val is 28.
	/// </summary>
	public enum SeriesKind {
		RamIdxT0 = 0, RamIdxT1, RamIdxT2, RamIdxT3, RamIdxT4, HALTI1, HALTI2, HALTI3, HALTI4,
		HALPressIN1, HALPressIN2, HALTaho1, HALTaho2,
		Temperature1Err, Temperature2Err, Temperature3Err, Temperature4Err,
		HALFAN_Pow, HALByp_F, HALByp_R, HALNTC_Enable, HALDI1, HALDI2, HALLeft, HALRight,
		RamIdxRh3Corrected,
		RomIdxRhSetPoint,
		VOC,
		HACCO2Val
	}
}
