/*
 * Wraps one day of a program for display: the constructor turns each key/value entry of the
 * DayProgram into a ProgramHourViewModel, in the day's enumeration order, and keeps the list
 * alongside the day's kind; the list is filled only in the constructor.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Models;

	public class DayProgramViewModel
	{
		public DayProgramViewModel(DayProgramKind dpk, DayProgram day)
		{
			this.kind = dpk;
			this.hoursVm = new ObservableCollection<ProgramHourViewModel>();
			foreach (var hourState in day)
			{
				this.hoursVm.Add(new ProgramHourViewModel(hourState.Key, hourState.Value));
			}
		}

		public IEnumerable<ProgramHourViewModel> HourProgram
		{
			get
			{
				return this.hoursVm;
			}
		}

		public DayProgramKind Kind
		{
			get
			{
				return this.kind;
			}
		}

		private readonly ObservableCollection<ProgramHourViewModel> hoursVm;
		private readonly DayProgramKind kind;
	}
}
