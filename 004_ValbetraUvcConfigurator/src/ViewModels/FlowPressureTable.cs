/*
 * Projects table rows through a selector into flow/pressure pairs and records the pairs with the
 * smallest and largest flow. Default wraps a single all-zero row read through Fan1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class FlowPressureTable
	{
		public static readonly FlowPressureTable Default;
		private readonly FlowPressurePair max;
		private readonly FlowPressurePair min;
		private readonly FlowPressurePair[] table;

		public FlowPressureTable(IEnumerable<FlowPresDropTableRow> data, Func<FlowPresDropTableRow, FlowPressurePair> selector)
		{
			table = data.Select(selector).ToArray();
			// Strict comparisons keep the first pair on ties: flows 5, 2, 9, 2 give min 2 from the
			// second row and max 9.
			double minFlow = Int32.MaxValue;
			double maxFlow = Int32.MinValue;
			foreach (var r in table)
			{
				if (minFlow > r.Flow)
				{
					minFlow = r.Flow;
					min = r;
				}

				if (maxFlow < r.Flow)
				{
					maxFlow = r.Flow;
					max = r;
				}
			}

			// Covers a table whose flows never beat the sentinels; First and Last throw on an
			// empty table.
			if (Math.Abs(minFlow - Int32.MaxValue) < 0.0001)
				min = table.First();
			if (Math.Abs(maxFlow - Int32.MinValue) < 0.0001)
				max = table.Last();
		}

		public FlowPressurePair Min
		{
			get { return min; }
		}

		public FlowPressurePair Max
		{
			get { return max; }
		}

		public int Count
		{
			get { return table.Length; }
		}

		public FlowPressurePair this[int index]
		{
			get { return table[index]; }
		}

		static FlowPressureTable()
		{
			var data = new[] { new FlowPresDropTableRow(0, 0, 0) };
			Default = new FlowPressureTable(data, row => row.Fan1);
		}
	}
}
