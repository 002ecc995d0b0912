/*
 * Holds the figures of the last history load as bindable properties: an integer entry count and
 * four strings for start time, end time, interval and load time, which arrive already formatted.
 * Each setter stores the value and then raises PropertyChanged under the property's name, even
 * when the value is unchanged. Nothing here computes or checks the values.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// What the last history load brought: entry count, time span, interval and load time.
    /// </summary>
    public class HistoryStatisticViewModel : ViewModelLocal
    {
        private int entryCount;
        private string startTime;
        private string endTime;
        private string interval;
        private string loadTime;

        public int EntryCount
        {
            get { return entryCount; }
            set { entryCount = value; RaisePropertyChanged("EntryCount"); }
        }

        public string StartTime
        {
            get { return startTime; }
            set { startTime = value; RaisePropertyChanged("StartTime"); }
        }

        public string EndTime
        {
            get { return endTime; }
            set { endTime = value; RaisePropertyChanged("EndTime"); }
        }

        public string Interval
        {
            get { return interval; }
            set { interval = value; RaisePropertyChanged("Interval"); }
        }

        public string LoadTime
        {
            get { return loadTime; }
            set { loadTime = value; RaisePropertyChanged("LoadTime"); }
        }
    }
}
