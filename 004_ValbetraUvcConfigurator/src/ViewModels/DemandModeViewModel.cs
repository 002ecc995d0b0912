/*
 * View model for the demand mode tab. The selected program picks one of three XML parameter sets
 * embedded in the application. Saving loads that resource and imports it with XmlRtdbHandler,
 * keeps only the parameters that RtdbConstStorage allows to be written, and passes them to
 * WriteParameters subscribers. Nothing here talks to the device directly.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;
using System.Xml.Linq;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Utils;
using Valbetra.Uvc.Core;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;
using GalaSoft.MvvmLight.Command;
using Unity;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class DemandModeViewModel : CitizenViewModel, IDemandModeViewModel
    {
        /// <summary>
        /// Starts at the enum's default value until the view sets Program.
        /// </summary>
        private DemandModePrograms program;
        private readonly ICommand saveCmd;
        
        public DemandModeViewModel()
            : base(CitizenId.TabDemand)
        {
            saveCmd = new RelayCommand(OnSaveCommand);
        }


        /// <summary>
        /// Save demand config to board
        /// </summary>
        private void OnSaveCommand()
        {
            Uri uri;
            // Only A1, A2 and A3 have a resource. Any other value throws
            // ArgumentOutOfRangeException before anything is read or raised.
            switch (program)
            {
                case DemandModePrograms.A1:
                    uri = new Uri("pack://application:,,,/Welmetix iFlow;component/Resource/rtdb/RtdbDemandModeA1.xml",
                                  UriKind.Absolute);
                    break;
                case DemandModePrograms.A2:
                    uri = new Uri("pack://application:,,,/Welmetix iFlow;component/Resource/rtdb/RtdbDemandModeA2.xml",
                                  UriKind.Absolute);
                    break;
                case DemandModePrograms.A3:
                    uri = new Uri("pack://application:,,,/Welmetix iFlow;component/Resource/rtdb/RtdbDemandModeA3.xml",
                                  UriKind.Absolute);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Pack URI lookup in the application's compiled resources; the reader is closed once
            // the XML has been parsed.
            StreamResourceInfo res = Application.GetResourceStream(uri);
            StreamReader sr = new StreamReader(res.Stream);
            XDocument doc = XDocument.Load(sr);
            sr.Close();

            XmlRtdbHandler xmlRtdbHandler= new XmlRtdbHandler();
            RtdbXmlImportResult result = xmlRtdbHandler.Import(doc);

            var constStorage = InstanceManager.Container.Resolve<RtdbConstStorage>();
            // Filters the imported values against the constant storage from the container, so
            // read-only parameters from the XML are dropped before writing.
            ParameterRawData[] writableData = xmlRtdbHandler.OnlyWritable(result, constStorage);
            OnWriteParameters(writableData);
        }


        /// <summary>
        /// Receives the filtered parameter array; with no subscriber, saving has no effect.
        /// </summary>
        public event Action<ParameterRawData[]> WriteParameters;

        /// <summary>
        /// View visibility
        /// </summary>
        private bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }
        private void OnWriteParameters(ParameterRawData[] prms)
        {
            if (WriteParameters != null) WriteParameters(prms);
        }

        /// <summary>
        /// Selected user program
        /// </summary>
        public DemandModePrograms Program
        {
            get { return program; }
            set
            {
                program = value;
                RaisePropertyChanged("Program");
            }
        }

        /// <summary>
        /// Save selected program to board
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return saveCmd;
            }
        }
    }
}
