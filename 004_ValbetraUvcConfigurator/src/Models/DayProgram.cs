/*
 * Holds one WeekProgramHourState per Hours key in a dictionary; CreateEmpty fills every enum value
 * with None, and Clone copies each pair into a new instance.
 */
using System;
using System.Collections.Generic;

namespace Valbetra.Uvc.Configurator.Models
{

    public class DayProgram : Dictionary<Hours, WeekProgramHourState>, ICloneable
    {

        public object Clone()
        {
            DayProgram copy = new DayProgram();
            foreach (KeyValuePair<Hours, WeekProgramHourState> keyValuePair in this)
            {
                copy.Add(keyValuePair.Key, keyValuePair.Value);
            }
            return copy;
        }

        public static DayProgram CreateEmpty()
        {
            DayProgram res = new DayProgram();
            // Enum.GetValues yields each Hours value, and if two names shared a number, the second
            // Add would throw ArgumentException.
            foreach (Hours key in (Hours[])Enum.GetValues(typeof(Hours)))
            {
                res.Add(key, WeekProgramHourState.None);
            }
            return res;
        }
    }
}
