/*
 * One database parameter entry: a read-only Value beside a settable Editor string. It also carries
 * IsValid and IsSelected flags and the underlying IRtdbRow.
 */
using Valbetra.Uvc.Rtdb;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IParameterViewModel
    {
        ParameterNames ParamName { get; }

        string Name { get; }

        string Value { get; }
        
        string Editor { get; set; }

        bool IsValid { get; set; }

        bool IsSelected { get; set; }

        IRtdbRow Row { get; }

        string Description { get; }
    }
}
