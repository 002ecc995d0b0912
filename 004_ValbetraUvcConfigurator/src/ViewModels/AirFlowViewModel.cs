using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// One fan of the manual calibration: its speed within the board's speed range, the flow
    /// range of its table, the picture of its connection and the part of the panel the current
    /// step works on.
    /// </summary>
    public class AirFlowViewModel : ScopeViewModel
    {
        private string title;
        private string imagePath;
        private bool speedEnabled;
        private double speedMin;
        private double speedMax;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                imagePath = value;
                RaisePropertyChanged("ImagePath");
            }
        }

        public bool SpeedEnabled
        {
            get { return speedEnabled; }
            set
            {
                speedEnabled = value;
                RaisePropertyChanged("SpeedEnabled");
            }
        }

        /// <summary>
        /// The slider's range: the board's speed range, apart from the flow range of the table.
        /// </summary>
        public double SpeedMin
        {
            get { return speedMin; }
            set
            {
                speedMin = value;
                RaisePropertyChanged("SpeedMin");
            }
        }

        public double SpeedMax
        {
            get { return speedMax; }
            set
            {
                speedMax = value;
                RaisePropertyChanged("SpeedMax");
            }
        }

        public double Speed
        {
            get { return Value; }
            set
            {
                Value = value;
                RaisePropertyChanged("Speed");
            }
        }

        public event Action<double> SpeedChanged
        {
            add { ValueChanged += value; }
            remove { ValueChanged -= value; }
        }

        public event Action<AirFlowSelection> Selected;

        public void SetConvertTable(FlowPressureTable table)
        {
            Min = table.Min.Flow;
            Max = table.Max.Flow;
        }

        public void Select(AirFlowSelection selection)
        {
            Action<AirFlowSelection> handler = Selected;
            if (handler != null)
                handler(selection);
        }
    }
}
