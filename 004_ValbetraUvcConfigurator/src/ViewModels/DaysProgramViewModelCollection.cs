/*
 * Dictionary type keyed by day of week that holds day program view models.
 */
using System;
using System.Collections.Generic;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public sealed class DaysProgramViewModelCollection : Dictionary<DayOfWeek, DayProgramViewModel>
    {
    }
}
