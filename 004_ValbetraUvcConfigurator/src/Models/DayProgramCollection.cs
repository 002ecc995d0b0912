using System;
using System.Collections.Generic;

namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Keyed by DayOfWeek, so each weekday can hold at most one program, and adding the same day
    /// twice throws.
    /// </summary>
    public sealed class DayProgramCollection : Dictionary<DayOfWeek, DayProgram>, ICloneable
    {
        ///<summary>
        /// Creates a new object that is a copy of the current instance.
        ///</summary>
        ///<returns>
        /// A new object that is a copy of this instance.
        ///</returns>
        ///<filterpriority>2</filterpriority>
        public object Clone()
        {
            // Builds a deep copy: each DayProgram is cloned, so editing the copy leaves the
            // original unchanged.
            var result = new DayProgramCollection();

            foreach (var kv in this)
            {
                result.Add(kv.Key, (DayProgram) kv.Value.Clone());
            }

            return result;
        }

        public static DayProgramCollection CreateEmpty()
        {
            // Fills in all seven days, so lookups by any DayOfWeek succeed on a fresh collection.
            return new DayProgramCollection
            {
                {DayOfWeek.Monday, DayProgram.CreateEmpty()},
                {DayOfWeek.Tuesday, DayProgram.CreateEmpty()},
                {DayOfWeek.Wednesday, DayProgram.CreateEmpty()},
                {DayOfWeek.Thursday, DayProgram.CreateEmpty()},
                {DayOfWeek.Friday, DayProgram.CreateEmpty()},
                {DayOfWeek.Saturday, DayProgram.CreateEmpty()},
                {DayOfWeek.Sunday, DayProgram.CreateEmpty()},
            };
        }
    }
}
