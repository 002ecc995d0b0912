namespace Valbetra.Uvc.Configurator.View.Controls {
	using Valbetra.Uvc.Configurator.ViewModels;
	using Microsoft.Win32;
	using System;
	using System.IO;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	public partial class PlotControl : UserControl {

		public PlotControl() {
			InitializeComponent();

			DataContextChanged += PlotControlDataContextChanged;
		}

		void PlotControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// Each chart series carries its SeriesKind in Tag, and that value is used as the index
			// into ViewModel.Chart.Series, so the enum order must match the array order.
			// A replaced or cleared view model lets go of the series before the new one takes them
			// over, so a click toggles a series once.
			var old = e.OldValue as IPlotViewModel;
			foreach (C1.WPF.C1Chart.DataSeries dataItem in  chartData.Children){
				var kind = (SeriesKind)dataItem.Tag;
				if (old != null) old.Chart.Series[(int)kind].SelectChanged -= SvmSelectChanged;
				dataItem.MouseUp -= ChildMouseUp;
				if (ViewModel == null) continue;
				var vm = ViewModel.Chart.Series[(int)kind];
				vm.View = dataItem;

				dataItem.MouseLeave += child_MouseLeave;
				dataItem.MouseEnter += child_MouseEnter;
				dataItem.MouseUp += ChildMouseUp;

				// Every series starts unselected and hidden; it only gets thick lines, its axis
				// and its trend highlighted through SelectChanged.
				ViewUnSel(dataItem);
				vm.SelectChanged += SvmSelectChanged;
				dataItem.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Beim Ereignis: ändert die Sichtbarkeit anhand der Auswahl
		/// </summary>
		/// <param name="obj"></param>
		void SvmSelectChanged(DataSeriesViewModel obj) {
			// Axis visibility, trend selection and line thickness are all driven from IsSelected,
			// so they always change together.
			if (obj.IsSelected) {
				obj.Axis.IsVisible = true;
				obj.Trend.IsSelected = true;
				ViewSel(obj.View);
			}
			else {
				obj.Axis.IsVisible = false;
				obj.Trend.IsSelected = false;
				ViewUnSel(obj.View);
			}
		}

		//child ist eine Linie im Chart
		void ChildMouseUp(object sender, MouseButtonEventArgs e) {
			var item = sender as C1.WPF.C1Chart.DataSeries;
			var kind = (SeriesKind)item.Tag;

			// Clicking a series toggles it and deselects any other selected series, so at most one
			// series is highlighted at a time.
			for (var idx = 0; idx < ViewModel.Chart.Series.Length; idx++) {
				var vm = ViewModel.Chart.Series[idx];

				if ((int)kind == idx) { //toggle
					vm.ToggleTrend();
				}
				else {
					if (vm.IsSelected) //mutex mit allen anderen
						vm.ToggleTrend();
				}
			}
		}

		void child_MouseEnter(object sender, MouseEventArgs e) {
		}

		void child_MouseLeave(object sender, MouseEventArgs e) {
		}

		/// <summary>
		/// Selected style: 3 px lines and 10x10 symbols, compared with 1.5 px and 7x7 when
		/// unselected.
		/// </summary>
		void ViewSel(C1.WPF.C1Chart.DataSeries ds) {
			ds.ConnectionStrokeThickness = 3;
			ds.SymbolStrokeThickness = 3;
			ds.SymbolSize = new Size(10, 10);

			//need to force the data template is dirty not to refresh it
			ds.PointTooltipTemplate = null;
			ds.PointTooltipTemplate = (DataTemplate)Resources[GetTooltipTemplateBySeriesKind((SeriesKind)ds.Tag)];
		}

		void ViewUnSel(C1.WPF.C1Chart.DataSeries ds) {
			ds.ConnectionStrokeThickness = 1.5;
			ds.SymbolStrokeThickness = 1.5;
			ds.SymbolSize = new Size(7, 7);

			//need to force the data template is dirty not to refresh it
			ds.PointTooltipTemplate = null;
			ds.PointTooltipTemplate = (DataTemplate)Resources[GetTooltipTemplateBySeriesKind((SeriesKind)ds.Tag)];
		}

		/// <summary>
		/// Returns the resource key of the tooltip template for each series kind. Kinds not listed
		/// return an empty string, and the lookup with that key finds no template.
		/// </summary>
		string GetTooltipTemplateBySeriesKind(SeriesKind sk) {
			switch (sk) {
			case SeriesKind.RamIdxT0:
			case SeriesKind.RamIdxT1:
			case SeriesKind.RamIdxT2:
			case SeriesKind.RamIdxT3:
			case SeriesKind.RamIdxT4:
			case SeriesKind.HALTI1:
			case SeriesKind.HALTI2:
			case SeriesKind.HALTI3:
			case SeriesKind.HALTI4:
			case SeriesKind.HALPressIN1:
			case SeriesKind.HALPressIN2:
			case SeriesKind.HALTaho1:
			case SeriesKind.HALTaho2:
				return "tooltipPointKey";

			case SeriesKind.Temperature1Err:
			case SeriesKind.Temperature2Err:
			case SeriesKind.Temperature3Err:
			case SeriesKind.Temperature4Err:
				return "tooltipPointErrorKey";

			case SeriesKind.HALFAN_Pow:
			case SeriesKind.HALByp_F:
			case SeriesKind.HALByp_R:
			case SeriesKind.HALNTC_Enable:
			case SeriesKind.HALDI1:
			case SeriesKind.HALDI2:
			case SeriesKind.HALLeft:
			case SeriesKind.HALRight:
				return "tooltipPointDigitKey";

			case SeriesKind.RamIdxRh3Corrected:
			case SeriesKind.RomIdxRhSetPoint:
			case SeriesKind.VOC:
			case SeriesKind.HACCO2Val:
				return "tooltipPointKey";
			}
			return string.Empty;
		}

		/// <summary>
		/// Null while the DataContext is not an IPlotViewModel; the series handlers above are
		/// attached only while it is set.
		/// </summary>
		IPlotViewModel ViewModel { get { return DataContext as IPlotViewModel; } }

		private void ExportButtonClick(object sender, RoutedEventArgs e) {
			var dlg = new SaveFileDialog() {
				FileName = "chart",
				Filter = "Bitmap (bmp) |*.bmp|JPEG (jpg)|" + "*.jpg;*.jpeg|PNG (png)|*.png",
				AddExtension = true,
				FilterIndex = 3,
				Title = Valbetra.Uvc.Configurator.Properties.Resources.Plot_SavePlotImageDialogTitle
			};

			if (dlg.ShowDialog(Application.Current.MainWindow) == true) {

				var format = C1.WPF.C1Chart.Extended.ImageFormat.Bmp;
				if (dlg.FilterIndex == 1) format = C1.WPF.C1Chart.Extended.ImageFormat.Bmp;
				if (dlg.FilterIndex == 2) format = C1.WPF.C1Chart.Extended.ImageFormat.Jpeg;
				if (dlg.FilterIndex == 3) format = C1.WPF.C1Chart.Extended.ImageFormat.Png;

				// Creation or export failures, for example a locked file or an invalid path, are
				// shown to the user and are not rethrown.
				try {
					using (Stream s = File.Create(dlg.FileName)) {
						C1.WPF.C1Chart.Extended.Export.SaveImage(c1Chart1, s, format);
					}
				}
				catch (Exception ex) {
					MessageBox.Show(Valbetra.Uvc.Configurator.Properties.Resources.Plot_ErrorSaveFileMessage + ex.Message,
						Valbetra.Uvc.Configurator.Properties.Resources.ErrorMessageDialogTitel);
				}
			}
		}
	}
}
