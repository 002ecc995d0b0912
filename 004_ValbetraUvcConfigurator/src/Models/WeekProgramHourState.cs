namespace Valbetra.Uvc.Configurator.Models
{
	/// <summary>
	/// Перечисление фиксированных состояний работы программы недели
	/// </summary>
	public enum WeekProgramHourState {
		/// <summary>
		/// Values 1 to 4 are fan steps and 5 to 9 are demand modes; GetGuiName and
		/// ProgramHourViewModel switch on these ranges by name.
		/// </summary>
		None = 0,
		FanStep1 = 1,
		FanStep2 = 2,
		FanStep3 = 3,
		FanStep4 = 4,
		Demand1 = 5,
		Demand2 = 6,
		Demand3 = 7,
		Demand4 = 8,
		Demand5 = 9,
		Incorrect = 0xf // Необходимо для определения неизвестного значения
	}
}
