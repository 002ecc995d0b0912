/*
 * Converts a day's hourly program to and from three raw 32-bit parameters, each holding eight
 * hours as 4-bit states with the earliest hour in the top nibble. Unpacking fills hours 0–7, 8–15
 * and 16–23 from the three values in turn. Packing takes the states in enumeration order and names
 * the results from PrmMap's entry for the weekday, so both directions agree on hour order.
 */
using System.Collections.Generic;
using System.Linq;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;
using DayOfWeek = System.DayOfWeek;

namespace Valbetra.Uvc.Configurator.Utils
{
	internal static class DayProgramUtility
	{
		/// <summary>
		/// Index of a raw value within the day; multiplied by eight it gives that value's first
		/// hour, so Third starts at hour 16.
		/// </summary>
		private enum TetraOfData
		{
			First = 0,
			Second,
			Third
		}

		/// <summary>
		/// Covers all seven DayOfWeek values, so the lookup in the packing Convert finds an entry
		/// for any named day; each triple is in first, second, third order.
		/// </summary>
		private static readonly Dictionary<DayOfWeek, PrmNames> PrmMap = new Dictionary<DayOfWeek, PrmNames>
		{
			{DayOfWeek.Monday, new PrmNames(
				ParameterNames.DayProgram_Monday_0, ParameterNames.DayProgram_Monday_1, ParameterNames.DayProgram_Monday_2)},

			{DayOfWeek.Tuesday, new PrmNames(
				ParameterNames.DayProgram_Tuesday_0, ParameterNames.DayProgram_Tuesday_1, ParameterNames.DayProgram_Tuesday_2)},

			{DayOfWeek.Wednesday, new PrmNames(
				ParameterNames.DayProgram_Wednesday_0, ParameterNames.DayProgram_Wednesday_1, ParameterNames.DayProgram_Wednesday_2)},

			{DayOfWeek.Thursday, new PrmNames(
				ParameterNames.DayProgram_Thursday_0, ParameterNames.DayProgram_Thursday_1, ParameterNames.DayProgram_Thursday_2)},

			{DayOfWeek.Friday, new PrmNames(
				ParameterNames.DayProgram_Friday_0, ParameterNames.DayProgram_Friday_1, ParameterNames.DayProgram_Friday_2)},

			{DayOfWeek.Saturday, new PrmNames(
				ParameterNames.DayProgram_Saturday_0, ParameterNames.DayProgram_Saturday_1, ParameterNames.DayProgram_Saturday_2)},

			{DayOfWeek.Sunday, new PrmNames(
				ParameterNames.DayProgram_Sunday_0, ParameterNames.DayProgram_Sunday_1, ParameterNames.DayProgram_Sunday_2)},
		};

		private struct PrmNames
		{
			public readonly ParameterNames First;
			public readonly ParameterNames Second;
			public readonly ParameterNames Third;

			public PrmNames(ParameterNames f, ParameterNames s, ParameterNames t)
			{
				First = f;
				Second = s;
				Third = t;
			}
		}

		public static DayProgram Convert(ParameterRawData first, ParameterRawData second, ParameterRawData third)
		{
			var dayProgram = new DayProgram();
			Fill(dayProgram, first.Data.RawValue, TetraOfData.First);
			Fill(dayProgram, second.Data.RawValue, TetraOfData.Second);
			Fill(dayProgram, third.Data.RawValue, TetraOfData.Third);
			return dayProgram;
		}

		private static void Fill(DayProgram hs, uint data, TetraOfData position)
		{
			var startHour = (int)position * 8;
			const int hoursInBlock = 8;
			for (var i = 0; i < hoursInBlock; i++)
			{
				// Shift binds weaker than subtraction and the mask weaker than shift, giving (data
				// >> (28 - 4i)) & 0xF: with 0x12345678 in the Second slot, hour 8 gets 1 and hour
				// 15 gets 8.
				var curData = data >> 28 - i * 4 & 0x0F;
				hs[(Hours)(i + startHour)] = (WeekProgramHourState)curData;
			}
		}

		public static IEnumerable<ParameterRawData> Convert(DayProgram dp, DayOfWeek dow)
		{
			// Needs at least 24 states and a count divisible by eight, otherwise the pair or quad
			// indexing, or packedHalves[2], throws.
			var states = dp.Select(h => (byte)h.Value).ToArray();
			var halves = new List<int>();
			var packedHalves = new List<int>();
			for (int i = 0; i < states.Length; i+=2)
			{
				// Two states become one byte with the earlier hour in the high nibble: states 3
				// and 5 give 0x35.
				var fh = (states[i] & 0x0Fu) << 4;
				var sh = (states[i + 1] & 0x0Fu);
				var curHalf = fh | sh;
				halves.Add((int)curHalf);
			}

			for (int i = 0; i < halves.Count; i+=4)
			{
				// Four bytes become one value with the first byte highest, mirroring Fill: bytes
				// 0x12, 0x34, 0x56, 0x78 give 0x12345678.
				var fp = (halves[i] & 0xFF) << 24;
				var sp = (halves[i + 1] & 0xFF) << 16;
				var tp = (halves[i + 2] & 0xFF) << 8;
				var fop = (halves[i + 3]);
				var curPart = fp | sp | tp | fop;
				packedHalves.Add(curPart);
			}

			var prmNames = PrmMap[dow];
			return
				new[]
					{
						new ParameterRawData(prmNames.First, RtdbDataConverter.ToRaw(packedHalves[0])),
						new ParameterRawData(prmNames.Second, RtdbDataConverter.ToRaw(packedHalves[1])),
						new ParameterRawData(prmNames.Third, RtdbDataConverter.ToRaw(packedHalves[2])),
					};
		}
	}
}
