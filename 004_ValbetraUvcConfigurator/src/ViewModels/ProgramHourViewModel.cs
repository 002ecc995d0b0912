/*
 * Read-only view model for one hour cell of the week program. The constructor decodes a single
 * hour state once into display flags, a range label and a demand text. Only IsCurrent can change
 * afterwards, and it raises a change notification when set.
 */
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Utils;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class ProgramHourViewModel : ViewModelLocal
	{
		#region {Fields}
		readonly string hour;
		readonly bool fanStep1;
		readonly bool fanStep2;
		readonly bool fanStep3;
		readonly bool fanStep4;
		
		readonly bool isDemand;
		readonly bool isDemand1;
		readonly bool isDemand2;
		readonly bool isDemand3;
		readonly bool isIncorrect;

		readonly string demand;

		bool isCurrent;

		readonly Hours hourKind;
		#endregion

		#region {constructor}
		/// <summary>
		/// Конструктор экземпляра представления
		/// </summary>
		/// <param name="hVal">час на который задаётся состояние</param>
		/// <param name="hsVal">состояние</param>
		public ProgramHourViewModel(Hours hVal, WeekProgramHourState hsVal) {
			hourKind = hVal;
			int hoursValue = (byte)hVal;
			// Builds the range label from the numeric hour value: 7 gives "07-08", and 23 gives
			// "23-24".
			this.hour = string.Format("{0:D2}-{1:D2}", hoursValue, hoursValue + 1);
			isCurrent = false;

			// Вентиляция
			fanStep1 = false;
			fanStep2 = false;
			fanStep3 = false;
			fanStep4 = false;

			// Работа по запросу
			isDemand = false;
			isDemand1 = false;
			isDemand2 = false;
			isDemand3 = false;

			// Demand starts as the off-state text, so every state that is not a demand state, fan
			// steps included, keeps that text.
			demand = WeekProgramHourStateUtility.GetGuiName(WeekProgramHourState.None);
			isIncorrect = false;

			switch(hsVal) {
				case WeekProgramHourState.None:
					break;
				// Fan steps are cumulative: FanStep3, for example, sets fanStep1, fanStep2 and
				// fanStep3, so one flag is true per step reached.
				case WeekProgramHourState.FanStep1:
					fanStep1 = true;
					break;
				case WeekProgramHourState.FanStep2:
					fanStep1 = true;
					fanStep2 = true;
					break;
				case WeekProgramHourState.FanStep3:
					fanStep1 = true;
					fanStep2 = true;
					fanStep3 = true;
					break;
				case WeekProgramHourState.FanStep4:
					fanStep1 = true;
					fanStep2 = true;
					fanStep3 = true;
					fanStep4 = true;
					break;
				// Demand states set IsDemand and replace Demand with the state's own text; of
				// these, only the first three also set a dedicated flag.
				case WeekProgramHourState.Demand1:
					isDemand = true;
					isDemand1 = true;
					demand = WeekProgramHourStateUtility.GetGuiName(WeekProgramHourState.Demand1);
					break;
				case WeekProgramHourState.Demand2:
					isDemand = true;
					isDemand2 = true;
					demand = WeekProgramHourStateUtility.GetGuiName(WeekProgramHourState.Demand2);
					break;
				case WeekProgramHourState.Demand3:
					isDemand = true;
					isDemand3 = true;
					demand = WeekProgramHourStateUtility.GetGuiName(WeekProgramHourState.Demand3);
					break;
				case WeekProgramHourState.Demand4:
					isDemand = true;
					demand = WeekProgramHourStateUtility.GetGuiName(WeekProgramHourState.Demand4);
					break;
				case WeekProgramHourState.Demand5:
					isDemand = true;
					demand = WeekProgramHourStateUtility.GetGuiName(WeekProgramHourState.Demand5);
					break;
				// Unknown values, Incorrect among them, leave every flag false except isIncorrect
				// and show the incorrect-state text.
				default:
					demand = WeekProgramHourStateUtility.GetGuiName(WeekProgramHourState.Incorrect);
					isIncorrect = true;
					break;
			}
		}
		#endregion
		
		#region {Properties}
		public string Hour {
			get { return hour; }
		}

		public string Demand {
			get { return demand; }
		}

		public bool FanStep1 {
			get { return fanStep1; }
		}

		public bool FanStep2 {
			get { return fanStep2; }
		}

		public bool FanStep3 {
			get { return fanStep3; }
		}

		public bool FanStep4 {
			get { return fanStep4; }
		}

		public bool IsDemand {
			get { return isDemand; }
		}

		public bool IsDemand1 {
			get { return isDemand1; }
		}

		public bool IsDemand2 {
			get { return isDemand2; }
		}

		public bool IsDemand3 {
			get { return isDemand3; }
		}

		public bool IsIncorrect {
			get { return isIncorrect; }
		}

		public Hours HourKind {
			get { return hourKind; }
		}

		/// <summary>
		/// This is the only mutable property; setting it always raises the IsCurrent change, even
		/// when the value is the same.
		/// </summary>
		public bool IsCurrent {
			get { return isCurrent; }
			set {
				isCurrent = value;
				RaisePropertyChanged("IsCurrent");
			}
		}
		#endregion
	}
}
