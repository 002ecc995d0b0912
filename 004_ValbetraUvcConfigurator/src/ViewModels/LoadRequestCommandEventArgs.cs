/*
 * Carries a log read request's outcome back from its handler; it reads Rejected unless a handler
 * sets it.
 */
using Valbetra.Uvc.Configurator.DeviceLogsManager;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class LoadRequestCommandEventArgs
	{
		private LogReadRequestResult requestResult;
		public LoadRequestCommandEventArgs()
		{
			RequestResult = LogReadRequestResult.Rejected;
		}

		public LogReadRequestResult RequestResult
		{
			get { return requestResult; }
			set { requestResult = value; }
		}
	}
}
