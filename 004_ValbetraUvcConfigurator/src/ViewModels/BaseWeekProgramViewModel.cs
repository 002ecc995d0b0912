/*
 * Holds the fixed name and number of one week program and, for a given day of week and hour,
 * updates the IsCurrent flag of every hour entry in its day programs. Derived classes supply those
 * day programs. UpdateCurrentSelectionByTime hands each one to Fill, which asks FindMatch whether
 * that program's kind covers the day.
 */
using System;
using System.Collections.Generic;
using Valbetra.Uvc.Configurator.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public abstract class BaseWeekProgramViewModel : ViewModelLocal
    {
        private readonly string name;
        private readonly WeekProgramNumbers number;

        protected BaseWeekProgramViewModel(WeekProgramNumbers number, string name)
        {
            this.name = name;
            this.number = number;
        }

        public string Name
        {
            get { return name; }
        }

        public WeekProgramNumbers Number
        {
            get { return number; }
        }

        /// <summary>
        /// Derived classes decide which day programs exist, and only these are touched by
        /// UpdateCurrentSelectionByTime.
        /// </summary>
        public abstract IEnumerable<DayProgramViewModel> DayPrograms { get; }

        /// <summary>
        /// Marks as current the entry for hour h in every day program that applies to dof, and
        /// clears all other entries. A single-day program and WorkDay or WeekendDay can both match,
        /// so more than one entry may end up current.
        /// </summary>
        public void UpdateCurrentSelectionByTime(DayOfWeek dof, Hours h)
        {
            foreach (var dp in DayPrograms)
            {
                Fill(dp, dof, h);
            }
        }

        private static void Fill(DayProgramViewModel dp, DayOfWeek dof, Hours h)
        {
            foreach (var hp in dp.HourProgram)
            {
                // A current entry for another hour is cleared here without calling FindMatch.
                // Every other entry falls through to the check below, which also yields false for
                // any hour other than h.
                if (hp.HourKind != h && hp.IsCurrent)
                {
                    hp.IsCurrent = false;
                    continue;
                }
                
                // The net result for each entry is current only when its hour is h and the
                // program's kind covers dof. For example, on a Tuesday the h entry becomes true in
                // a WorkDay program and false in a Saturday program.
                if (FindMatch(dof, dp.Kind) && hp.HourKind == h)
                    hp.IsCurrent = true;
                else
                    hp.IsCurrent = false;
            }
        }

        /// <summary>
        /// Example: Saturday matches the Saturday and WeekendDay kinds, never WorkDay.
        /// </summary>
        private static bool FindMatch(DayOfWeek dof, DayProgramKind dpk)
        {
            switch (dpk)
            {
                case DayProgramKind.Sunday:
                    if (dof == DayOfWeek.Sunday)
                        return true;
                    break;
                case DayProgramKind.Monday:
                    if (dof == DayOfWeek.Monday)
                        return true;
                    break;
                case DayProgramKind.Tuesday:
                    if (dof == DayOfWeek.Tuesday)
                        return true;
                    break;
                case DayProgramKind.Wednesday:
                    if (dof == DayOfWeek.Wednesday)
                        return true;
                    break;
                case DayProgramKind.Thursday:
                    if (dof == DayOfWeek.Thursday)
                        return true;
                    break;
                case DayProgramKind.Friday:
                    if (dof == DayOfWeek.Friday)
                        return true;
                    break;
                case DayProgramKind.Saturday:
                    if (dof == DayOfWeek.Saturday)
                        return true;
                    break;
                case DayProgramKind.WorkDay:
                    if (dof == DayOfWeek.Monday
                        || dof == DayOfWeek.Tuesday
                        || dof == DayOfWeek.Wednesday
                        || dof == DayOfWeek.Thursday
                        || dof == DayOfWeek.Friday)
                        return true;
                    break;
                case DayProgramKind.WeekendDay:
                    if (dof == DayOfWeek.Sunday
                        || dof == DayOfWeek.Saturday)
                        return true;
                    break;
                default:
                    // Any DayProgramKind without a case here throws, and nothing in Fill or
                    // UpdateCurrentSelectionByTime catches it. A day program with an empty
                    // HourProgram never reaches this check.
                    throw new ArgumentOutOfRangeException("dpk");
            }

            return false;
        }
    }
}
