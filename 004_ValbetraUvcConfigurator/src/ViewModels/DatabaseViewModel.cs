/*
 * View model for the database tab. At construction it reads every RTDB row once and splits them
 * into read-only and writable parameter view models. Its commands turn user actions into
 * ReadRequest and WriteRequest events that other code must handle. Writes come from two paths: the
 * selected writable parameters parsed from their editor text, or an XML file whose generation id
 * is compared with the live database before its data is filtered and sent. Export saves all rows
 * to XML tagged with the configured generation id. The RTDB and its configuration are resolved
 * from the Unity container, so both must be registered before construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;

using GalaSoft.MvvmLight.Command;

using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Utils;

using Valbetra.Uvc.Core;
using Valbetra.Uvc.Core.Exceptions;

using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;

using Microsoft.Win32;

using Unity;

using NLog;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	#region DatabaseViewModel

	/// <summary>Represents base implementation of the database UC's view model.</summary>
	public class DatabaseViewModel : CitizenViewModel, IDatabaseViewModel
	{
		/// <summary>Read request command.</summary>
		private readonly ICommand readCmd;
		/// <summary>Write request command.</summary>
		private readonly ICommand writeCmd;
		/// <summary>
		/// Commands for saving RTDB values to XML and loading them back.
		/// </summary>
		private readonly ICommand exportCmd;
		private readonly ICommand importCmd;
		private readonly ICommand fileReadCmd;
		
		/// <summary>All ReadOnly parameters.</summary>
		private readonly IEnumerable<IParameterViewModel> readonlyPrms;
		/// <summary>All Writable parameters.</summary>
		private readonly IEnumerable<IParameterViewModel> writablePrms;

		/// <summary>Real time data.</summary>
		private readonly RealTimeDataBase rtdb;
		/// <summary>Data base config.</summary>
		private readonly RtdbConstStorage rtdbConfig;

		/// <summary>Read request event.</summary>
		public event Action ReadRequest;
		/// <summary>Write request event.</summary>
		public event Action<ParameterRawData[]> WriteRequest;

		/// <summary>Initialize new instance of data base view model.</summary>
		public DatabaseViewModel() : base(CitizenId.TabDataBase)
		{
			readCmd = new RelayCommand(ReadParams);
			writeCmd = new RelayCommand(WriteParams);
			exportCmd = new RelayCommand(Export);
			importCmd = new RelayCommand(Import);
			fileReadCmd = new RelayCommand(OnFileRead);

			// Both lists below are built once from the buffer as it is now and are not rebuilt
			// later.
			rtdb = InstanceManager.Container.Resolve<RealTimeDataBase>();
			rtdbConfig = InstanceManager.Container.Resolve<RtdbConstStorage>();

			var wlst = new List<IParameterViewModel>();
			var rlst = new List<IParameterViewModel>();

			foreach (var row in rtdb.GetBuffer())
			{
				switch (row.Config.Access)
				{
					case ParameterAccess.ReadOnly:
						rlst.Add(new ParameterViewModel(row));
						break;
					case ParameterAccess.ReadWrite:
						wlst.Add(new ParameterViewModel(row));
						break;
					// Any access other than ReadOnly or ReadWrite aborts construction with a
					// UvcException.
					default:
						throw new UvcException("Not correct parameter access.");
				}
			}

			readonlyPrms = rlst.ToArray();
			writablePrms = wlst.ToArray();
		}

		/// <summary>Raise ReadRequest event.</summary>
		private void RaiseReadRequest()
		{
			var handle = ReadRequest;
			if (handle != null) { handle(); }
		}
		/// <summary>Raise WriteRequest event.</summary>
		private void RaiseWriteRequest(ParameterRawData[] prds)
		{
			var handle = WriteRequest;
			if (handle != null) { handle(prds); }
		}

		#region IDatabaseViewModel Members

		/// <summary>Read request command.</summary>
		public ICommand ReadCommand { get { return readCmd; } }
		/// <summary>Write request command.</summary>
		public ICommand WriteCommand { get { return writeCmd; } }
		/// <summary>Export RTDB data to XML file.</summary>
		public ICommand ExportToXmlCommand { get { return exportCmd; } }
		/// <summary>Import RTDB data from XML file.</summary>
		public ICommand ImportFromXmlCommand { get { return importCmd; } }
		public ICommand FileReadCommand { get { return fileReadCmd; } }

		/// <summary>All Read-only parameters.</summary>
		public IEnumerable<IParameterViewModel> ReadOnlyParameters { get { return readonlyPrms; } }
		/// <summary>All Writable parameters.</summary>
		public IEnumerable<IParameterViewModel> WritableParameters { get { return writablePrms; } }

		/// <summary>Start Read process.</summary>
		private void ReadParams()
		{
			RaiseReadRequest();
		}

		/// <summary>Start Write process.</summary>
		private void WriteParams()
		{
			var lst = new List<ParameterRawData>();

			foreach (var prm in writablePrms)
			{

				// Only parameters the user has ticked are written.
				if (!prm.IsSelected) { continue; }

				// Stays (0, 0) for a parameter type without a case below, and such a parameter is
				// still added to the list.
				var raw = new RawData(0, 0);

				switch (prm.Row.Config.Type)
				{
					case ParameterTypes.Dword:
						var uintVal = 0u;
						// Text that fails to parse is sent as 0 rather than rejected; for a Dword,
						// "abc" or "-1" both send 0.
						if (!uint.TryParse(prm.Editor, out uintVal)) { uintVal = 0; }
						raw = RtdbDataConverter.ToRaw(uintVal);
						break;
					case ParameterTypes.SignedDword:
						var intVal = 0;
						if (!int.TryParse(prm.Editor, out intVal)) { intVal = 0; }
						raw = RtdbDataConverter.ToRaw(intVal);
						break;
					case ParameterTypes.Float:
						var flVal = 0.0f;
						// float.TryParse uses the current culture, so the decimal separator in the
						// editor text must match it, or the value becomes 0.
						if (!float.TryParse(prm.Editor, out flVal)) { flVal = 0.0f; }
						raw = RtdbDataConverter.ToRaw(flVal);
						break;
				}

				lst.Add(new ParameterRawData(prm.ParamName, raw));
			}

			// No event is raised when nothing is selected.
			if (lst.Count > 0) { RaiseWriteRequest(lst.ToArray()); }
		}

		private void Export()
		{
			var dlg = new SaveFileDialog();
			dlg.DefaultExt = ".xml";
			dlg.Filter = Properties.Resources.Database_RtdbDataFileFilter;
			dlg.Title = Properties.Resources.Database_ExportRtdbDataDialogTitle;
			dlg.FileName = Properties.Resources.Database_RtdbDataDialogTitle;
			dlg.AddExtension = true;
			
			var result = dlg.ShowDialog();
			if (result == true)
			{
				var rh = new XmlRtdbHandler();
				
				// The file carries the configured generation id so that a later import can compare
				// it with the running database.
				var doc = rh.Export(rtdbConfig.DbGenerationId, rtdb.GetBuffer());

				// Only the save is guarded here; a failure is logged and shown in a message box.
				try
				{
					doc.Save(dlg.FileName);
				}
				catch(Exception ex)
				{
					var msg = Properties.Resources.Database_ExportErrorMessage + ex.Message;
					var logger = LogManager.GetCurrentClassLogger();
					logger.Error(msg, ex);

					MessageBox.Show(msg, Properties.Resources.Database_ExportErrorMessageTitle, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}
		}

		private void Import()
		{
			var dlg = new OpenFileDialog();
			dlg.DefaultExt = ".xml";
			dlg.Filter = Properties.Resources.Database_RtdbDataFileFilter;
			dlg.Title = Properties.Resources.Database_ExportRtdbDataDialogTitle;

			var result = dlg.ShowDialog();
			if (result == true)
			{
				var rh = new XmlRtdbHandler();

				try
				{
					var doc = XDocument.Load(dlg.FileName);
					var data = rh.Import(doc);

					// The live id comes from the RTDB row and the file id from the parsed data. On
					// a mismatch the user chooses, with Yes as the default, and No abandons the
					// import.
					var curRtdbId = rtdb.RtdbGenerateVersion.Data;
					var importRtdbId = data.RtdbId;

					if (curRtdbId != importRtdbId)
					{
						var msg = string.Format(Properties.Resources.Database_ImportDataRtdbIdWarningMessage, curRtdbId, importRtdbId);
						LogManager.GetCurrentClassLogger().Info(msg);

						var qres = MessageBox.Show(msg, Properties.Resources.Database_ImportDataRtdbIdWarningMessagTitle,
							MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);
						if (qres == MessageBoxResult.No) { return; }
					}

					// OnlyWritable reduces the imported data using the configuration before it is
					// sent as one write request.
					ParameterRawData[] wdata = rh.OnlyWritable(data, rtdbConfig);

					// Raised without checking the count, unlike WriteParams.
					RaiseWriteRequest(wdata);
				}
				catch (Exception ex)
				{
					var msg = Properties.Resources.Database_ImportErrorMessage + ex.Message;
					var logger = LogManager.GetCurrentClassLogger();
					logger.Error(msg, ex);

					MessageBox.Show(msg, Properties.Resources.Database_ImportErrorMessageTitle, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			}
		}

		private void OnFileRead()
		{
		}

		#endregion
	}

	#endregion

}
