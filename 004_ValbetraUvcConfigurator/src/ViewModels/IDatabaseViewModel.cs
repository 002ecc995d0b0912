/*
 * Parameter database tab contract. Parameters are split into read-only and writable lists.
 * ReadRequest and WriteRequest events sit beside read, write, XML import and export, and file read
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public interface IDatabaseViewModel : ICitizen
    {
        ICommand ReadCommand { get; }

        ICommand WriteCommand { get; }

        ICommand ExportToXmlCommand { get; }

        ICommand ImportFromXmlCommand { get; }

        ICommand FileReadCommand { get; }

        event Action ReadRequest;

        /// <summary>
        /// Carries ParameterRawData[], the same type that IBoardCommunicator.ParamsDataReaded
        /// delivers.
        /// </summary>
        event Action<ParameterRawData[]> WriteRequest;

        IEnumerable<IParameterViewModel> ReadOnlyParameters { get; }

        IEnumerable<IParameterViewModel> WritableParameters { get; }
    }
}
