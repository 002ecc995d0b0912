/*
 * Simulates a log download. LoadLog arms the loader and sets the progress maximum, then repeated
 * ReadPart calls report progress until it finishes, and new requests are rejected meanwhile.
 */
using System;
using Valbetra.Uvc.Configurator.DeviceLogsManager;
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.Utils
{
	internal class DemoLogLoader
	{
		private const int MaxParts = 5;
		private bool isBusy;
		private LogKind lk;
		private int currentPart;
		private readonly ProgressMaster pm;

		public DemoLogLoader(ProgressMaster prgMst) {
			if (prgMst == null) throw new ArgumentNullException("prgMst");
			pm = prgMst;
		}

		public LogReadRequestResult LoadLog(LogKind logKind)
		{
			if (isBusy)
				return LogReadRequestResult.Rejected;
			
			lk = logKind;
			currentPart = 0;
			isBusy = true;
			pm.SetMax(MaxParts);

			return LogReadRequestResult.Accepted;
		}

		/// <summary>
		/// Returns true if reading completed.
		/// </summary>
		public bool ReadPart()
		{
			if (!isBusy)
				return false;
			// The strict comparison lets parts 0 to 5 be reported over six calls; the seventh call
			// returns true and frees the loader.
			if (currentPart > MaxParts)
			{
				isBusy = false;
				return true;
			}
			pm.RaiseProgressChanged(currentPart);
			currentPart++;
			return false;
		}

		public LogKind LogKind
		{
			get { return lk; }
		}
	}
}
