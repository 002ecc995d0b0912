/*
 * Enumerations for temperature error codes, pollution levels, manual calibration steps, VOC
 * set-point levels and whether a settings reset is allowed.
 */
using System.Security.Cryptography;
using System.Windows;
using Valbetra.Uvc.Configurator.Models;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Logs;
using Valbetra.Uvc.Rtdb.Models;
using Unity;
using Valbetra.Uvc.Configurator.ViewModels;
using Valbetra.Uvc.Configurator.Policy;

namespace Valbetra.Uvc.Configurator.ViewModels {
    public enum TemperatureErrors { Ok = 0, Incorrect = 1, ToSmall = 2, ToBig = 3 }
    /// <summary>
    /// Declared in descending order, but each value is explicit, so Level0 is 0 and Level3 is 3.
    /// </summary>
    public enum PollutionLevels { Level3 = 3, Level2 = 2, Level1 = 1, Level0 = 0 }

    /// <summary>
    /// Values run from 0 in declaration order, so Exit is 7 and Repeat is 8.
    /// </summary>
    public enum ManualCalibSteps { Enter = 0, ConMenEx, EntDesEx, AdjEx, ConMenSp, EntDesSp, AdjSp, Exit, Repeat }
    public enum VocSetPointKind {
        Low = 0,
        Medium = 1,
        High = 2,
    }

    /// <summary>
    /// Allowed is 0, so an unassigned value of this type means Allowed.
    /// </summary>
    public enum ResetSettingsAvailable {
        Allowed,
        Prohibited
    }
}
