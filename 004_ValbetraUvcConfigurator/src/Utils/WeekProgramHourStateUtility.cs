/*
 * Turns a week-program hour state into the text the GUI shows: fixed resource strings for the off
 * and unknown states, and one shared format string per group for the four fan steps and the five
 * demand steps, with the state itself passed as the format argument.
 */
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.Utils
{
	static class WeekProgramHourStateUtility
	{
		/// <summary>
		/// Получение поминаемого в GUI вида состояния работы программы недели
		/// </summary>
		public static string GetGuiName(WeekProgramHourState state) {
			string ret = null;

			switch(state) {
				case WeekProgramHourState.None:
					ret = Resources.WeepProgramHourState_None;
					break;
				case WeekProgramHourState.FanStep1:
				case WeekProgramHourState.FanStep2:
				case WeekProgramHourState.FanStep3:
				case WeekProgramHourState.FanStep4:
					ret = string.Format(Resources.WeepProgramHourState_FanSteps, state);
					break;
				case WeekProgramHourState.Demand1:
				case WeekProgramHourState.Demand2:
				case WeekProgramHourState.Demand3:
				case WeekProgramHourState.Demand4:
				case WeekProgramHourState.Demand5:
					ret = string.Format(Resources.WeepProgramHourState_DemandSteps, state);
					break;
				// Any value outside the named members, Incorrect included, gets the
				// incorrect-state text.
				default:
					ret = Resources.WeepProgramHourState_Incorrect;
					break;
			}

			return ret;
		}
	}
}
