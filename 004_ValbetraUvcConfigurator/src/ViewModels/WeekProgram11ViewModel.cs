/*
 * View model for a week program with a separate day program for each of the seven days. Days maps
 * each DayOfWeek to a day view model, and DayPrograms is an observable list rebuilt from Days
 * after every change so that bound lists refresh. Updates replace day view models rather than
 * editing them, then raise change notices for Days and DayPrograms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class WeekProgram11ViewModel : BaseWeekProgramViewModel
    {
        private readonly DaysProgramViewModelCollection days;
        private readonly ObservableCollection<DayProgramViewModel> daysprog;

        public WeekProgram11ViewModel(WeekProgramNumbers number, string name)
            : base(number, name)
        {
            // All seven days start with an empty program, so Days is complete before the first
            // Update.
            days =
                new DaysProgramViewModelCollection
                    {
                        {
                            DayOfWeek.Monday,
                            new DayProgramViewModel(DayProgramKind.Monday, DayProgram.CreateEmpty())
                            },
                        {
                            DayOfWeek.Tuesday,
                            new DayProgramViewModel(DayProgramKind.Tuesday, DayProgram.CreateEmpty())
                            },
                        {
                            DayOfWeek.Wednesday,
                            new DayProgramViewModel(DayProgramKind.Wednesday, DayProgram.CreateEmpty())
                            },
                        {
                            DayOfWeek.Thursday,
                            new DayProgramViewModel(DayProgramKind.Thursday, DayProgram.CreateEmpty())
                            },
                        {
                            DayOfWeek.Friday,
                            new DayProgramViewModel(DayProgramKind.Friday, DayProgram.CreateEmpty())
                            },
                        {
                            DayOfWeek.Saturday,
                            new DayProgramViewModel(DayProgramKind.Saturday, DayProgram.CreateEmpty())
                            },
                        {
                            DayOfWeek.Sunday,
                            new DayProgramViewModel(DayProgramKind.Sunday, DayProgram.CreateEmpty())
                            }
                    };

            // Created once and afterwards only cleared and refilled, so views bound to DayPrograms
            // stay attached to the same collection.
            daysprog = new ObservableCollection<DayProgramViewModel>();
            RefreshDayProgs();
        }

        public DaysProgramViewModelCollection Days
        {
            get { return days; }
        }

        /// <summary>
        /// Every DayOfWeek is read from programs, so it must contain all seven days.
        /// </summary>
        public void Update(DayProgramCollection programs)
        {
            // Enum.GetValues yields Sunday through Saturday, so programs is read for every day in
            // that order.
            var vals = (DayOfWeek[])Enum.GetValues(typeof(DayOfWeek));
            foreach (var dayOfWeek in vals)
            {
                UpdatePrivate(dayOfWeek, programs[dayOfWeek]);
            }
            RefreshDayProgs();

            RaisePropertyChanged("Days");
        }

        private void UpdatePrivate(DayOfWeek dof, DayProgram dp)
        {
            // The cast maps by number, so each DayProgramKind member must have the same number as
            // the DayOfWeek it stands for (Sunday 0, Monday 1, and so on).
            days[dof] = new DayProgramViewModel((DayProgramKind)dof, dp);
        }

        public void Update(DayOfWeek dof, DayProgram dp)
        {
            UpdatePrivate(dof, dp);
            RefreshDayProgs();
            RaisePropertyChanged("Days");
        }

        private void RefreshDayProgs()
        {
            // The list follows the enumeration order of Days, not the order in which days were
            // updated.
            daysprog.Clear();
            foreach (var keyValuePair in Days)
            {
                daysprog.Add(keyValuePair.Value);
            }
            RaisePropertyChanged("DayPrograms");
        }

        public override IEnumerable<DayProgramViewModel> DayPrograms
        {
            get
            {
                return daysprog;
            }
        }
    }
}
