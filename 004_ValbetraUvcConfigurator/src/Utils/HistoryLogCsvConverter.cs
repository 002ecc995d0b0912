/*
 * Writes history log entries as tab-separated text and reads such text back into ChartDataModel
 * rows. Convert writes one header line from the column-name constants and one numbered line per
 * entry, both through the same 27-field format string, so each header and its values share a
 * position. Parse works the other way: the first non-empty line is mapped to Columns by a
 * case-insensitive substring match. Later lines are split and each field is typed as double,
 * DateTime or string. GetEntry then assigns each value by its column, so Parse relies on header
 * text rather than column order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Rtdb.Logs;

namespace Valbetra.Uvc.Configurator.Utils
{
	/// <summary>
	/// Csv converter for LogHistoricalData-CSV files
	/// </summary>
	public sealed class HistoryLogCsvConverter : IHistoryLogCsvConverter
	{

		#region private fields, types

		/// <summary>
		/// Column ids recovered from header text. Unknown is the default member; it is given to any
		/// header that matches no name, and values under it are skipped.
		/// </summary>
		private enum Columns
		{
			Unknown,
			Number,
			TimeStamp,
			BypassFRelayStatus,
			BypassRRelayStatus,
			Di1InputStatus,
			Di2InputStatus,
			FanPowerRelayStatus,
			LeftSwitchStatus,
			NtcEnableSignal,
			RightSwitchStatus,
			Hrc2Temperature,
			T1Temperature,
			T2Temperature,
			T3Temperature,
			T4Temperature,
			T1SensorInputVoltage,
			T2SensorInputVoltage,
			T3SensorInputVoltage,
			T4SensorInputVoltage,
			Pressure1InputVoltage,
			Pressure2InputVoltage,
			Fan1TahoIn,
			Fan2TahoIn,
			T1SensorError,
			T2SensorError,
			T3SensorError,
			T4SensorError,
		}

		#endregion

		#region private static fields, constants

		/// <summary>
		/// These names are both written as the header by Convert and searched for by GetColumnId,
		/// so changing one changes which headers Parse recognises.
		/// </summary>
		private const string Number = "Number";
		private const string TimeStamp = "Time stamp";
		private const string BypassFRelayStatus = "Bypass F relay status";
		private const string BypassRRelayStatus = "Bypass R relay status";
		private const string Di1InputStatus = "DI1 input status";
		private const string Di2InputStatus = "DI2 input status";
		private const string FanPowerRelayStatus = "FAN POWER Relay status";
		private const string LeftSwitchStatus = "Left switch status";
		private const string NtcEnableSignal = "NTC enable signal";
		private const string RightSwitchStatus = "Right switch status";
		private const string Hrc2Temperature = "HRC2 temperature";
		private const string T1Temperature = "T1 temperature";
		private const string T2Temperature = "T2 temperature";
		private const string T3Temperature = "T3 temperature";
		private const string T4Temperature = "T4 temperature";
		private const string T1SensorInputVoltage = "T1 sensor input voltage";
		private const string T2SensorInputVoltage = "T2 sensor input voltage";
		private const string T3SensorInputVoltage = "T3 sensor input voltage";
		private const string T4SensorInputVoltage = "T4 sensor input voltage";
		private const string Pressure1InputVoltage = "Pressure 1 input voltage";
		private const string Pressure2InputVoltage = "Pressure 2 input voltage";
		private const string Fan1TahoIn = "FAN1 taho in";
		private const string Fan2TahoIn = "FAN2 taho in";
		private const string T1SensorError = "T1 sensor error";
		private const string T2SensorError = "T2 sensor error";
		private const string T3SensorError = "T3 sensor error";
		private const string T4SensorError = "T4 sensor error";

		//Number, Time stamp, Bypass F relay status, Bypass R relay status, DI1 input status, DI2 input status, FAN POWER Relay status, Left switch status, NTC enable signal, Right switch status,
		//HRC2 temperature, T1 temperature, T2 temperature, T3 temperature, T4 temperature,
		//T1 sensor input voltage, T2 sensor input voltage, T3 sensor input voltage, T4 sensor input voltage,
		//Pressure 1 input voltage, Pressure 2 input voltage, FAN1 taho in, FAN2 taho in,
		//T1 sensor error, T2 sensor error, T3 sensor error, T4 sensor error 

		private const string RowFormatString =
			"{0}\t {1}\t {2}\t {3}\t {4}\t {5}\t {6}\t {7}\t {8}\t {9}\t " +
			"{10}\t {11}\t {12}\t {13}\t {14}\t {15}\t {16}\t {17}\t {18}\t" +
			"{19}\t {20}\t {21}\t {22}\t {23}\t {24}\t {25}\t {26}\t";

		#endregion

		#region public methods

		/// <summary>
		/// Every field in RowFormatString is followed by a tab, including the last, so each written
		/// line ends with a tab. Splitting it yields an extra empty field that Parse maps to
		/// Unknown.
		/// </summary>
		public StringBuilder Convert(IHistoryStorage storage)
		{
			if (storage == null) 
				throw new ArgumentNullException("storage");

			var sb = new StringBuilder();
			// The header names are passed in the same order as the entry values below, and the two
			// argument lists must stay in step for Parse to assign values correctly.
			sb.AppendFormat(RowFormatString,
				Number, TimeStamp,
				BypassFRelayStatus, BypassRRelayStatus, Di1InputStatus, Di2InputStatus, FanPowerRelayStatus, LeftSwitchStatus, NtcEnableSignal, RightSwitchStatus,
				Hrc2Temperature, T1Temperature, T2Temperature, T3Temperature, T4Temperature, 
				T1SensorInputVoltage, T2SensorInputVoltage, T3SensorInputVoltage, T4SensorInputVoltage,
				Pressure1InputVoltage, Pressure2InputVoltage, Fan1TahoIn, Fan2TahoIn,
				T1SensorError, T2SensorError, T3SensorError, T4SensorError)
			  .AppendLine();

			// Only non-null entries are counted, so for entries [a, null, b] the rows are numbered
			// 1 and 2.
			var number = 0;
			foreach (var entry in storage.Entries)
			{
				if (entry == null) continue;

				number++;

				// The Value of each field is written with the current culture's formatting, which
				// ParseValues reads back with the current culture as well.
				sb.AppendFormat(RowFormatString,
					number,
					entry.TimeStamp,
					entry.HALByp_F.Value,
					entry.HALByp_R.Value,
					entry.HALDI1.Value,
					entry.HALDI2.Value,
					entry.HALFAN_Pow.Value,
					entry.HALLeft.Value,
					entry.HALNTC_Enable.Value,
					entry.HALRight.Value,
					entry.RamIdxT0.Value,
					entry.RamIdxT1.Value,
					entry.RamIdxT2.Value,
					entry.RamIdxT3.Value,
					entry.RamIdxT4.Value,
					entry.HALTI1.Value,
					entry.HALTI2.Value,
					entry.HALTI3.Value,
					entry.HALTI4.Value,
					entry.HALPressIN1.Value,
					entry.HALPressIN2.Value,
					entry.HALTaho1.Value,
					entry.HALTaho2.Value,
					entry.Temperature1Err.Value,
					entry.Temperature2Err.Value,
					entry.Temperature3Err.Value,
					entry.Temperature4Err.Value
				).AppendLine();
			}

			// The builder is returned unformatted as a string, leaving the caller to decide how to
			// write it.
			return sb;
		}

		/// <summary>
		/// An empty input, or one with only empty lines, yields no rows. A header line with no data
		/// lines does the same.
		/// </summary>
		public IEnumerable<ChartDataModel> Parse(IEnumerable<string> fileContent)
		{
			Columns[] header = null;
			var data = new List<object[]>();

			foreach (var s in fileContent)
			{
				if (string.IsNullOrEmpty(s)) continue;

				// Splitting is on tab only; the spaces the format adds after each tab are removed
				// later by Trim.
				var dataRow = s.Split('\t');

				if (header == null)
					header = ParseHeader(dataRow);
				else
					data.Add(ParseValues(dataRow));
			}

			// The projection is lazy, so GetEntry and its casts run only when the result is
			// enumerated, and again on every enumeration.
			return data.Select(dataRow => GetEntry(header, dataRow));
		}

		private ChartDataModel GetEntry(Columns[] header, object[] dataRow)
		{
			// Only the shorter of header and row is walked. With a 28-field header and a 10-field
			// row, just the first 10 values are assigned, and the rest keep ChartDataModel
			// defaults.
			var min = header.Length;
			if (min > dataRow.Length)
				min = dataRow.Length;

			var result = new ChartDataModel();
			for (var index = 0; index < min; index++)
			{
				var vobj = dataRow[index];

				switch (header[index])
				{
					case Columns.Unknown:
					case Columns.Number:
						break;
					case Columns.TimeStamp:
						// This unboxing cast needs ParseValues to have produced a DateTime. A
						// field that parsed as a number, or stayed text, throws
						// InvalidCastException.
						result.TimeStamp = (DateTime)vobj;
						break;
					case Columns.BypassFRelayStatus:
						// Status flags are read as numbers, where any value above 0 is true and 0
						// or negative is false. A non-numeric field throws on the cast.
						result.HALByp_F = ((double)vobj > 0);
						break;
					case Columns.BypassRRelayStatus:
						result.HALByp_R = ((double)vobj > 0);
						break;
					case Columns.Di1InputStatus:
						result.HALDI1 = ((double)vobj > 0);
						break;
					case Columns.Di2InputStatus:
						result.HALDI2 = ((double)vobj > 0);
						break;
					case Columns.FanPowerRelayStatus:
						result.HALFAN_Pow = ((double)vobj > 0);
						break;
					case Columns.LeftSwitchStatus:
						result.HALLeft = ((double)vobj > 0);
						break;
					case Columns.NtcEnableSignal:
						result.HALNTC_Enable = ((double)vobj > 0);
						break;
					case Columns.RightSwitchStatus:
						result.HALRight = ((double)vobj > 0);
						break;
					case Columns.Hrc2Temperature:
						// RamIdxT0 is paired with the HRC2 temperature column, mirroring Convert.
						result.RamIdxT0 = (double)vobj;
						break;
					case Columns.T1Temperature:
						result.RamIdxT1 = (double)vobj;
						break;
					case Columns.T2Temperature:
						result.RamIdxT2 = (double)vobj;
						break;
					case Columns.T3Temperature:
						result.RamIdxT3 = (double)vobj;
						break;
					case Columns.T4Temperature:
						result.RamIdxT4 = (double)vobj;
						break;
					case Columns.T1SensorInputVoltage:
						result.HALTI1 = (double)vobj;
						break;
					case Columns.T2SensorInputVoltage:
						result.HALTI2 = (double)vobj;
						break;
					case Columns.T3SensorInputVoltage:
						result.HALTI3 = (double)vobj;
						break;
					case Columns.T4SensorInputVoltage:
						result.HALTI4 = (double)vobj;
						break;
					case Columns.Pressure1InputVoltage:
						result.HALPressIN1 = (double)vobj;
						break;
					case Columns.Pressure2InputVoltage:
						result.HALPressIN2 = (double)vobj;
						break;
					case Columns.Fan1TahoIn:
						// Convert.ToInt32 rounds a double to the nearest integer, with ties going
						// to even: 2.5 becomes 2 and 3.5 becomes 4. Text that is not a number
						// throws FormatException.
						result.HALTaho1 = System.Convert.ToInt32(vobj);
						break;
					case Columns.Fan2TahoIn:
						result.HALTaho2 = System.Convert.ToInt32(vobj);
						break;
					case Columns.T1SensorError:
						// The integer is cast to TemperatureErrors without a check that it names a
						// defined member.
						result.Temperature1Err = (TemperatureErrors)System.Convert.ToInt32(vobj);
						break;
					case Columns.T2SensorError:
						result.Temperature2Err = (TemperatureErrors)System.Convert.ToInt32(vobj);
						break;
					case Columns.T3SensorError:
						result.Temperature3Err = (TemperatureErrors)System.Convert.ToInt32(vobj);
						break;
					case Columns.T4SensorError:
						result.Temperature4Err = (TemperatureErrors)System.Convert.ToInt32(vobj);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			return result;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Positions are kept, so element i of the result names field i of every data row,
		/// including the trailing empty field, which becomes Unknown.
		/// </summary>
		private Columns[] ParseHeader(IEnumerable<string> columns)
		{
			var result = new List<Columns>();

			foreach (var col in columns)
			{
				result.Add(GetColumnId(col.Trim()));
			}

			return result.ToArray();
		}

		/// <summary>
		/// Each field is tried as a double first, then as a DateTime, and otherwise kept as trimmed
		/// text, all with the current culture. A time stamp that also parses as a number therefore
		/// comes out as a double and later fails the DateTime cast in GetEntry.
		/// </summary>
		private object[] ParseValues(IEnumerable<string> columns)
		{
			var list = new List<object>();

			foreach (var col in columns)
			{
				var str = col.Trim();

				double d;
				if (double.TryParse(str, out d))
				{
					list.Add(d);
					continue;
				}

				DateTime ts;
				if (DateTime.TryParse(str, out ts))
				{
					list.Add(ts);
					continue;
				}

				list.Add(str);
			}

			return list.ToArray();
		}

		/// <summary>
		/// The first constant contained in the header wins, so extra text is tolerated: "T1
		/// temperature, C" still maps to T1Temperature. Empty text matches nothing and gives
		/// Unknown.
		/// </summary>
		private Columns GetColumnId(string h)
		{
			if (ContainsColumnHeader(h, Number))
				return Columns.Number;
			if (ContainsColumnHeader(h, TimeStamp))
				return Columns.TimeStamp;
			if (ContainsColumnHeader(h, BypassFRelayStatus))
				return Columns.BypassFRelayStatus;
			if (ContainsColumnHeader(h, BypassRRelayStatus))
				return Columns.BypassRRelayStatus;
			if (ContainsColumnHeader(h, Di1InputStatus))
				return Columns.Di1InputStatus;
			if (ContainsColumnHeader(h, Di2InputStatus))
				return Columns.Di2InputStatus;
			if (ContainsColumnHeader(h, FanPowerRelayStatus))
				return Columns.FanPowerRelayStatus;
			if (ContainsColumnHeader(h, LeftSwitchStatus))
				return Columns.LeftSwitchStatus;
			if (ContainsColumnHeader(h, NtcEnableSignal))
				return Columns.NtcEnableSignal;
			if (ContainsColumnHeader(h, RightSwitchStatus))
				return Columns.RightSwitchStatus;
			if (ContainsColumnHeader(h, Hrc2Temperature))
				return Columns.Hrc2Temperature;
			if (ContainsColumnHeader(h, T1Temperature))
				return Columns.T1Temperature;
			if (ContainsColumnHeader(h, T2Temperature))
				return Columns.T2Temperature;
			if (ContainsColumnHeader(h, T3Temperature))
				return Columns.T3Temperature;
			if (ContainsColumnHeader(h, T4Temperature))
				return Columns.T4Temperature;
			if (ContainsColumnHeader(h, T1SensorInputVoltage))
				return Columns.T1SensorInputVoltage;
			if (ContainsColumnHeader(h, T2SensorInputVoltage))
				return Columns.T2SensorInputVoltage;
			if (ContainsColumnHeader(h, T3SensorInputVoltage))
				return Columns.T3SensorInputVoltage;
			if (ContainsColumnHeader(h, T4SensorInputVoltage))
				return Columns.T4SensorInputVoltage;
			if (ContainsColumnHeader(h, Pressure1InputVoltage))
				return Columns.Pressure1InputVoltage;
			if (ContainsColumnHeader(h, Pressure2InputVoltage))
				return Columns.Pressure2InputVoltage;
			if (ContainsColumnHeader(h, Fan1TahoIn))
				return Columns.Fan1TahoIn;
			if (ContainsColumnHeader(h, Fan2TahoIn))
				return Columns.Fan2TahoIn;
			if (ContainsColumnHeader(h, T1SensorError))
				return Columns.T1SensorError;
			if (ContainsColumnHeader(h, T2SensorError))
				return Columns.T2SensorError;
			if (ContainsColumnHeader(h, T3SensorError))
				return Columns.T3SensorError;
			if (ContainsColumnHeader(h, T4SensorError))
				return Columns.T4SensorError;
					
			return Columns.Unknown;
		}

		/// <summary>
		/// Both sides are upper-cased with the invariant culture, so the substring test ignores
		/// case. str1 is the header text and str2 the constant looked for.
		/// </summary>
		private bool ContainsColumnHeader(string str1, string str2)
		{
			return str1.ToUpperInvariant().Contains(str2.ToUpperInvariant());
		}

		#endregion

	}
}
