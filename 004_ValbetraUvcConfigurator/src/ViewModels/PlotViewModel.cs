/*
 * Plot tab view model that draws history log entries on a chart, keeps summary statistics for the
 * loaded log, and moves data to and from CSV files. A loaded log arrives through UpdateLogData,
 * which stores it, fills the statistics and redraws the chart via OnViewLog. Save and View stay
 * disabled until a non-null log has been stored. Import replaces the chart contents from a CSV
 * file without touching the stored log, while Save writes the stored log, not the chart, to CSV.
 * Watch only raises WatchChanged and shares the base CanLoad rule, so it is disabled while a load
 * is running.
 */
using C1.WPF;
using C1.WPF.C1Chart;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Rtdb.Logs;
using GalaSoft.MvvmLight.CommandWpf;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Configurator.Utils;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class PlotViewModel : LogManagerViewModel, IPlotViewModel
    {
        public PlotViewModel()
            : base(CitizenId.TabPlot)
        {
            saveCmd = new RelayCommand(OnSave, CanSave);
            watchCmd = new RelayCommand(OnWatch, CanLoad);
            viewCmd = new RelayCommand(OnViewLog, CanViewLog);
            importCsvCommand = new RelayCommand(OnImportCsv);
            this.storage = null;
            // The statistics start with placeholder texts from resources and a count of 0 until
            // UpdateLogData fills them.
            statistic = new HistoryStatisticViewModel
            {
                EntryCount = 0,
                StartTime = Resources.Plot_StartTimeUnknownDiscription,
                EndTime = Resources.Plot_EndTimeUnknownDiscription,
                Interval = Resources.Plot_IntervalUnknownDiscription,
                LoadTime = Resources.Plot_LoadTimeNeverDiscription
            };

            chart = new ChartViewModel();
        }

        #region Methods

        /// <summary>
        /// Called when [import CSV].
        /// </summary>
        private void OnImportCsv()
        {
            var openFileDlg = new OpenFileDialog
            {
                FileName = Resources.Plot_CvsFileDefaultName,
                AddExtension = true,
                Filter = Resources.Plot_CsvFilterForSaveDialog,
                FilterIndex = 0,
                Title = Resources.Plot_CsvFileOpenDialogTitle
            };

            bool? result = openFileDlg.ShowDialog(Application.Current.MainWindow);

            if (result.Value)
            {
                var lines = new List<string>();

                try
                {
                    // The whole file is read into memory first, so the converter receives every
                    // line at once.
                    using (var srd = new StreamReader(openFileDlg.FileName))
                    {
                        string line;
                        while ((line = srd.ReadLine()) != null)
                        {
                            lines.Add(line);
                        }
                    }
                    var converter = new HistoryLogCsvConverter();
                    // ToArray forces the parse before the chart is cleared, so a parse error
                    // leaves the previous chart in place and goes to the catch below.
                    ChartDataModel[] datas = converter.Parse(lines).ToArray();
                    chart.Clear();
                    chart.Add(datas);
                }
                catch (Exception ex)
                {
                    // Any exception from reading, parsing or filling the chart appears in a
                    // message box with its text appended, and nothing is rethrown.
                    MessageBox.Show(Resources.Plot_ErrorFileImportMessage + ex.Message, Resources.ErrorMessageDialogTitel);
                }
            }
        }

        /// <summary>
        /// Определяет возможно ли просматривать лог.
        /// Лог можно просматривать только когда загружен контейнер логов
        /// </summary>
        /// <returns></returns>
        private bool CanViewLog()
        {
            return storage != null;
        }

        /// <summary>
        /// Called when [view log].
        /// </summary>
        private void OnViewLog()
        {
            this.chart.Clear();

            // Each non-null entry becomes one chart data item through ChartDataFactory, and null
            // entries are skipped. Callers keep storage non-null: the command through CanViewLog,
            // and UpdateLogData through its own check.
            foreach (HistoryLogEntry entry in this.storage.Entries)
            {
                if (entry != null)
                {
                    this.chart.Add(ChartDataFactory.CreateData(entry));
                }
            }
        }

        /// <summary>
        /// Called when [watch].
        /// </summary>
        private void OnWatch()
        {
            OnWatchChanged();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the chart.
        /// </summary>
        /// <value>The chart.</value>
        public ChartViewModel Chart
        {
            get { return this.chart; }
        }

        public event Action WatchChanged;

        private void OnWatchChanged()
        {
            if (WatchChanged != null) WatchChanged();
        }
        #endregion

        /// <summary>
        /// Определяет возможно ли сохранение данных
        /// </summary>
        /// <returns></returns>
        private bool CanSave()
        {
            return storage != null;
        }

        /// <summary>
        /// Called when [save].
        /// </summary>
        private void OnSave()
        {
            var saveFileDlg = new SaveFileDialog
            {
                FileName = Resources.Plot_CvsFileDefaultName,
                AddExtension = true,
                Filter = Resources.Plot_CsvFilterForSaveDialog,
                FilterIndex = 0,
                Title = Resources.Plot_CsvFileSaveDialogTitle
            };

            bool? result = saveFileDlg.ShowDialog(Application.Current.MainWindow);

            // As with import, a write failure is shown to the user.
            if (result.Value)
            {
                var converter = new HistoryLogCsvConverter();

                // The CSV text comes from the stored log. What gets saved is therefore the last
                // log passed to UpdateLogData, even when the chart shows imported data.
                StringBuilder csv = converter.Convert(this.storage);

                try
                {
                    using (TextWriter writer = new StreamWriter(saveFileDlg.FileName))
                    {
                        writer.Write(csv);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.Plot_ErrorSaveFileMessage + ex.Message, Resources.ErrorMessageDialogTitel);
                }
            }
        }


        /// <summary>
        /// Stores the newest log and refreshes the statistics. LoadTime is stamped on every call.
        /// With a null log nothing else changes, but Save and View become disabled because their
        /// CanExecute checks storage.
        /// </summary>
        public void UpdateLogData(IHistoryStorage newStorage)
        {
            storage = newStorage;
            this.statistic.LoadTime = DateTime.Now.ToString();
            if (storage != null)
            {
                // Entries is enumerated here for the count, again for the first and last entry,
                // and once more in OnViewLog.
                this.statistic.EntryCount = storage.Entries.Count();

                if (this.statistic.EntryCount > 0)
                {
                    // Start and end are the first and last entries in enumeration order. For
                    // example, a first entry at 10:00:00 and a last entry at 12:30:00 give an
                    // Interval of 02:30:00.
                    HistoryLogEntry first = storage.Entries.First();
                    HistoryLogEntry last = storage.Entries.Last();

                    DateTime ft = first.TimeStamp;
                    DateTime lt = last.TimeStamp;

                    this.statistic.StartTime = ft.ToString();
                    this.statistic.EndTime = lt.ToString();
                    this.statistic.Interval = (lt - ft).ToString();
                    // The chart is redrawn only when at least one entry exists. An empty log keeps
                    // the previous chart and the previous start, end and interval texts.
                    OnViewLog();
                }
            }
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        /// <value>The save command.</value>
        public ICommand SaveCommand
        {
            get { return this.saveCmd; }
        }

        /// <summary>
        /// Gets the watch command.
        /// </summary>
        /// <value>The watch command.</value>
        public ICommand WatchCommand
        {
            get { return this.watchCmd; }
        }

        /// <summary>
        /// Gets the view command.
        /// </summary>
        /// <value>The view command.</value>
        public ICommand ViewCommand
        {
            get { return this.viewCmd; }
        }

        /// <summary>
        /// Gets the import CSV command.
        /// </summary>
        /// <value>The import CSV command.</value>
        public ICommand ImportCsvCommand
        {
            get { return this.importCsvCommand; }
        }

        #region Members

        /// <summary>
        /// Command for invoke save event
        /// </summary>
        private readonly ICommand saveCmd;
        private readonly ICommand watchCmd;

        private readonly ICommand viewCmd;

        /// <summary>
        /// Null until UpdateLogData receives a log; CanSave and CanViewLog both test it.
        /// </summary>
        private IHistoryStorage storage;


        private readonly HistoryStatisticViewModel statistic;

        public HistoryStatisticViewModel Statistic
        {
            get { return statistic; }
        }
        #endregion


        private readonly ChartViewModel chart;


        private readonly ICommand importCsvCommand;
    }
}
