/*
 * Pairs a chart DataSeries with its axis and trend view models, and mirrors the trend's Taken
 * event onto the series' visibility and selection. Selection changes only through ToggleTrend or
 * an untake. Each actual change raises SelectChanged before the IsSelected property notification.
 */
using System;
using C1.WPF.C1Chart;

namespace Valbetra.Uvc.Configurator.ViewModels {
  public class DataSeriesViewModel : ViewModelLocal {
    private readonly AxisViewModel axis;
    private readonly TrendViewModel trend;
    private bool isSelected;
    public DataSeriesViewModel(AxisViewModel axis, TrendViewModel trend) {
      this.axis = axis;
      this.trend = trend;
      this.trend.Taken += TrendTaken;
      this.isSelected = false;
    }

    /// <summary>
    /// View must be assigned before the trend raises Taken, because this handler dereferences it. A
    /// false value hides the series and deselects it.
    /// </summary>
    private void TrendTaken(bool obj) {
      View.Visibility = obj ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
      if(!obj) {
        if(this.IsSelected) {
          this.IsSelected = false;
        }
      }
    }

    public AxisViewModel Axis {
      get { return axis; }
    }

    public DataSeries View { get; set; }

    public TrendViewModel Trend {
      get { return trend; }
    }

    public bool IsSelected {
      get { return isSelected; }
      private set {
        if(isSelected != value) {
          isSelected = value;
          OnSelectChanged();
          RaisePropertyChanged("IsSelected");
        }
      }
    }

    public void ToggleTrend() {
      IsSelected = !IsSelected;
    }

    public event Action<DataSeriesViewModel> SelectChanged;

    private void OnSelectChanged() {
      Action<DataSeriesViewModel> handle = SelectChanged;
      if(handle != null) handle(this);
    }
  }
}
