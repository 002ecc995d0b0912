/*
 * Holds every received chart record in a normalized form. It shows one page of fixed size from
 * those records, along with the begin and end timestamps of that page. Add and Clear change only
 * the full record list and then report the new count to the scroll model. The visible page is
 * rebuilt when the scroll model raises Scrolled, and the timestamp labels are refreshed when it
 * raises Slide. The constructor also fixes 29 trend definitions, each with its own color and
 * access id. It binds each trend to one of seven axes through a series array that runs parallel to
 * the trends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Configurator.Policy;
using Valbetra.Uvc.Configurator.Utils;
using Valbetra.Uvc.Configurator.Properties;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// ViewModel  объект графиков.
    /// </summary>
    public class ChartViewModel : ViewModelLocal
    {
        /// <summary>
        /// Shown instead of a timestamp when the page's first or last slot lies beyond the stored
        /// records.
        /// </summary>
        private const string ZeroTimeStamp = "--:--:--";

        /// <summary>
        /// The page the chart draws. It is always refilled to exactly PartSize entries, padding
        /// with empty records where data runs out.
        /// </summary>
        private readonly ObservableCollection<ChartNormalDataModel> graphs;
        private readonly AxisViewModel[] axes;
        /// <summary>
        /// Parallel to trends: entry i pairs trends[i] with its axis.
        /// </summary>
        private readonly DataSeriesViewModel[] series;
        private readonly TrendViewModel[] trends;
        /// <summary>
        /// Every normalized record in arrival order. The pages shown in graphs are windows into
        /// this list.
        /// </summary>
        private readonly List<ChartNormalDataModel> source;
        private readonly ChartScrollViewModel scrollVm;
        private string beginPartTimeStamp;
        private string endPartTimeStamp;

        /// <summary>
        /// Treats the low 24 bits as 0xRRGGBB with full opacity; the byte casts drop anything above
        /// bit 23. For example, 0xff9900 gives R=0xff, G=0x99, B=0x00.
        /// </summary>
        private static Color ToColor(uint iCol)
        {
            return Color.FromArgb(0xff, (byte) (iCol >> 16), (byte) (iCol >> 8), (byte) iCol);
        }

        /// <summary>
        /// Sets up data and scrolling state before the trend, axis and series tables.
        /// </summary>
        public ChartViewModel()
        {
            graphs = new ObservableCollection<ChartNormalDataModel>();
            source = new List<ChartNormalDataModel>();

            scrollVm = new ChartScrollViewModel();
            // The record count is set to zero before the Scrolled and Slide handlers are attached.
            scrollVm.Update(0);
            scrollVm.Scrolled += ScrollVmScrolled;
            scrollVm.Slide += ScrollVmSlide;

            trends = new[]
            {
                new TrendViewModel(Resources.Plot_Hrc2TemperatureTitle,
                    ParameterNames.Ram_H7_RC_2_Temperature, ToColor(0xcccc00), CitizenId.TrendRamIdxT0),
                new TrendViewModel(Resources.Plot_T1TemperatureTitle,
                    ParameterNames.Ram_HRC1_Temperature, ToColor(0xffcc00), CitizenId.TrendRamIdxT1),
                new TrendViewModel(Resources.Plot_T2TemperatureTitle,
                    ParameterNames.Ram_HRC2_Temperature, ToColor(0xff9900), CitizenId.TrendRamIdxT2),
                new TrendViewModel(Resources.Plot_T3TemperatureTitle,
                    ParameterNames.Ram_HRC3_Temperature, ToColor(0xcc6600), CitizenId.TrendRamIdxT3),
                new TrendViewModel(Resources.Plot_T4TemperatureTitle,
                    ParameterNames.Ram_SupplyAir, ToColor(0xff3300), CitizenId.TrendRamIdxT4),
                new TrendViewModel(Resources.Plot_T1SensorInVoltTitle,
                    ParameterNames.ADC_ch_NTC_V1, ToColor(0xcc0000), CitizenId.TrendHALTI1),
                new TrendViewModel(Resources.Plot_T2SensorInVoltTitle,
                    ParameterNames.ADC_ch_NTC_V2, ToColor(0xcc0066), CitizenId.TrendHALTI2),
                new TrendViewModel(Resources.Plot_T3SensorInVoltTitle,
                    ParameterNames.ADC_ch_NTC_V3, ToColor(0xcc0099), CitizenId.TrendHALTI3),
                new TrendViewModel(Resources.Plot_T4SensorInVoltTitle,
                    ParameterNames.ADC_ch_NTC_V4, ToColor(0x9900cc), CitizenId.TrendHALTI4),
                new TrendViewModel(Resources.Plot_Press1InVoltTitle,
                    ParameterNames.ADC_ch_PRESS_V1, ToColor(0x6600cc), CitizenId.TrendHALPressIN1),
                new TrendViewModel(Resources.Plot_Press2InVoltTitle,
                    ParameterNames.ADC_ch_PRESS_V2, ToColor(0x333399), CitizenId.TrendHALPressIN2),
                new TrendViewModel(Resources.Plot_Fan1TahoTitle,
                    ParameterNames.ADC_ch_TAHO_F1_V1, ToColor(0x3300ff), CitizenId.TrendHALTaho1),
                new TrendViewModel(Resources.Plot_Fan2TahoTitle,
                    ParameterNames.ADC_ch_TAHO_F1_V2, ToColor(0x336699), CitizenId.TrendHALTaho2),
                new TrendViewModel(Resources.Plot_T1SensErrorTitle,
                    ParameterNames.Ram_ErrorsTemperature1, ToColor(0x0099cc), CitizenId.TrendTemperature1Err),
                new TrendViewModel(Resources.Plot_T2SensErrorTitle,
                    ParameterNames.Ram_ErrorsTemperature2, ToColor(0x339999), CitizenId.TrendTemperature2Err),
                new TrendViewModel(Resources.Plot_T3SensErrorTitle,
                    ParameterNames.Ram_ErrorsTemperature3, ToColor(0x006666), CitizenId.TrendTemperature3Err),
                new TrendViewModel(Resources.Plot_T4SensErrorTitle,
                    ParameterNames.Ram_ErrorsTemperature4, ToColor(0x33cccc), CitizenId.TrendTemperature4Err),
                new TrendViewModel(Resources.Plot_FanPowerTitle,
                    ParameterNames.Ram_FAN_Pow, ToColor(0x00cc99), CitizenId.TrendHALFAN_Pow),
                new TrendViewModel(Resources.Plot_BypassFTitle,
                    ParameterNames.Ram_Byp_F, ToColor(0x006633), CitizenId.TrendHALByp_F),
                new TrendViewModel(Resources.Plot_BypassRTitle,
                    ParameterNames.Ram_Byp_R, ToColor(0x339933), CitizenId.TrendHALByp_R),
                new TrendViewModel(Resources.Plot_NtcEnableTitle,
                    ParameterNames.Ram_Heater_Enable, ToColor(0xcccc33), CitizenId.TrendHALNTC_Enable),
                new TrendViewModel(Resources.Plot_Di1InputTitle,
                    ParameterNames.Ram_DI_1, ToColor(0x999900), CitizenId.TrendHALDI1),
                new TrendViewModel(Resources.Plot_Di2InputTitle,
                    ParameterNames.Ram_DI_2, ToColor(0x999999), CitizenId.TrendHALDI2),
                new TrendViewModel(Resources.Plot_LeftSwitchTitle,
                    ParameterNames.Ram_Fan1_Counter, ToColor(0x666666), CitizenId.TrendHALLeft),
                new TrendViewModel(Resources.Plot_RigthSwitchTitle,
                    ParameterNames.Ram_Fan2_Counter, ToColor(0x000000), CitizenId.TrendHALRight),
                new TrendViewModel(Resources.Plot_RH3CorrectedTitle,
                    ParameterNames.Ram_H3_PH_Carr, ToColor(0x999900), CitizenId.TrendRamIdxRh3Corrected),
                new TrendViewModel(Resources.Plot_RHSetPointTitle,
                    ParameterNames.BMS_H3_Accept, ToColor(0x999999), CitizenId.TrendRomIdxRhSetPoint),
                new TrendViewModel(Resources.Plot_VOC,
                    ParameterNames.Ram_Analog_1_Filtered_Value, ToColor(0x666666), CitizenId.TrendVOC),
                new TrendViewModel(Resources.Plot_HAC_CO2Tltle,
                    ParameterNames.Ram_CO2_Value_Filtered, ToColor(0x000000), CitizenId.TrendHACCO2Val),
            };

            // Only axes 2 and 3 get a definition; the other five axes use the default constructor.
            var digitalAxis = AxisDefine.DigitalAxis;
            var errorAxis = AxisDefine.ErrorAxis;
            axes = new[]
            {
                new AxisViewModel(),
                new AxisViewModel(),
                new AxisViewModel(errorAxis),
                new AxisViewModel(digitalAxis),
                new AxisViewModel(),
                new AxisViewModel(),
                new AxisViewModel()
            };

            // Sized from trends, so every trend needs its own assignment below; a trend added
            // without one leaves a null entry in Series.
            series = new DataSeriesViewModel[trends.Length];
            // Grouping by axis: trends 0–4 use axis 0 and trends 5–10 use axis 1. Trends 11–12 use
            // axis 4, 13–16 use axis 2 (error axis) and 17–24 use axis 3 (digital axis). Trends
            // 25–26 use axis 6 and 27–28 use axis 5. Moving a trend within the trends array
            // requires changing its entry here too, or it lands on the wrong axis.
            series[0] = new DataSeriesViewModel(axes[0], trends[0]);
            series[1] = new DataSeriesViewModel(axes[0], trends[1]);
            series[2] = new DataSeriesViewModel(axes[0], trends[2]);
            series[3] = new DataSeriesViewModel(axes[0], trends[3]);
            series[4] = new DataSeriesViewModel(axes[0], trends[4]);
            series[5] = new DataSeriesViewModel(axes[1], trends[5]);
            series[6] = new DataSeriesViewModel(axes[1], trends[6]);
            series[7] = new DataSeriesViewModel(axes[1], trends[7]);
            series[8] = new DataSeriesViewModel(axes[1], trends[8]);
            series[9] = new DataSeriesViewModel(axes[1], trends[9]);
            series[10] = new DataSeriesViewModel(axes[1], trends[10]);
            series[11] = new DataSeriesViewModel(axes[4], trends[11]);
            series[12] = new DataSeriesViewModel(axes[4], trends[12]);
            series[13] = new DataSeriesViewModel(axes[2], trends[13]);
            series[14] = new DataSeriesViewModel(axes[2], trends[14]);
            series[15] = new DataSeriesViewModel(axes[2], trends[15]);
            series[16] = new DataSeriesViewModel(axes[2], trends[16]);
            series[17] = new DataSeriesViewModel(axes[3], trends[17]);
            series[18] = new DataSeriesViewModel(axes[3], trends[18]);
            series[19] = new DataSeriesViewModel(axes[3], trends[19]);
            series[20] = new DataSeriesViewModel(axes[3], trends[20]);
            series[21] = new DataSeriesViewModel(axes[3], trends[21]);
            series[22] = new DataSeriesViewModel(axes[3], trends[22]);
            series[23] = new DataSeriesViewModel(axes[3], trends[23]);
            series[24] = new DataSeriesViewModel(axes[3], trends[24]);
            series[25] = new DataSeriesViewModel(axes[6], trends[25]);
            series[26] = new DataSeriesViewModel(axes[6], trends[26]);
            series[27] = new DataSeriesViewModel(axes[5], trends[27]);
            series[28] = new DataSeriesViewModel(axes[5], trends[28]);
        }

        /// <summary>
        /// Updates only the labels; the drawn page changes only through ScrollVmScrolled.
        /// </summary>
        private void ScrollVmSlide(int part)
        {
            // Page p covers records [p*PartSize, (p+1)*PartSize). With a part size of 100 and part
            // 2, begin is 200 and end is 300.
            var begin = part * ChartScrollViewModel.PartSize;
            var end = begin + ChartScrollViewModel.PartSize;
            // A begin stamp needs just one record on the page. With 250 records and the numbers
            // above, source[200] exists, so the begin label shows its time.
            BeginPartTimeStamp = source.Count > begin
                ? source[begin].TimeStampValue.ToString("yyyy.MM.dd HH:mm:ss")
                : ZeroTimeStamp;
            // An end stamp needs a full page: Count >= end. With 250 records, 250 < 300, so the
            // end label falls back to the placeholder even though records 200–249 are shown.
            EndPartTimeStamp = source.Count >= end
                ? source[end - 1].TimeStampValue.ToString("yyyy.MM.dd HH:mm:ss")
                : ZeroTimeStamp;
            // The property setters are private and raise nothing themselves, so both notifications
            // must be raised here or the view keeps the old labels.
            RaisePropertyChanged("BeginPartTimeStamp");
            RaisePropertyChanged("EndPartTimeStamp");
        }

        private void ScrollVmScrolled(int part)
        {
            // Clear and each Add raise their own collection-changed notice on the observable
            // collection, so the view sees the page rebuilt item by item.
            graphs.Clear();
            var begin = part * ChartScrollViewModel.PartSize;
            var end = begin + ChartScrollViewModel.PartSize;
            // Always adds exactly PartSize entries, whatever the record count, so a page near the
            // end still has its full width.
            for (var i = begin; i < end; ++i)
            {
                if (source.Count > i)
                {
                    graphs.Add(source[i]);
                }
                else
                {
                    // Padding slots get an empty record stamped DateTime.MinValue so they still
                    // carry a timestamp.
                    var empty = new ChartNormalDataModel();
                    empty.SetTimeStamp(DateTime.MinValue);
                    graphs.Add(empty);
                }

            }
        }

        /// <summary>
        /// Экземпляр класса для получения данных графика. 
        /// </summary>
        public IEnumerable<ChartNormalDataModel> Graphs
        {
            // Returns the live observable collection, so the view follows changes without a new
            // property notice.
            get { return graphs; }
        }

        /// <summary>
        /// Метка (заголовок) осей для цифровых данных.
        /// </summary>
        public AxisViewModel[] Axes
        {
            get { return axes; }
        }

        /// <summary>
        /// Правила соответствия данных осям и отдельным данным.
        /// </summary>
        public DataSeriesViewModel[] Series
        {
            // The array itself is returned, so callers can replace entries and change the axis
            // mapping for everyone.
            get { return series; }
        }

        /// <summary>
        /// Признаки типа данных графика.
        /// </summary>
        public IEnumerable<TrendViewModel> Trends
        {
            get { return trends; }
        }

        /// <summary>
        /// Добавление новой записи графика в коллекцию графиков.
        /// </summary>
        /// <param name="cdm"></param>
        public void Add(ChartDataModel cdm)
        {
            // Only source and the scroll model's count change here; graphs is rebuilt only in
            // ScrollVmScrolled.
            source.Add(ChartDataFactory.NormalizeData(cdm));
            ScrollViewModel.Update(source.Count);
        }

        /// <summary>
        /// Добавление набора записей графика в коллекцию графиков.
        /// </summary>
        /// <param name="cdms"></param>
        public void Add(IEnumerable<ChartDataModel> cdms)
        {
            // Checked before any record is added. A failure inside the loop leaves the earlier
            // records in source, without the count update below.
            if (cdms == null) throw new ArgumentNullException("cdms");

            foreach (var cd in cdms)
            {
                source.Add(ChartDataFactory.NormalizeData(cd));
            }
            // Reported once after the whole batch rather than once per record.
            ScrollViewModel.Update(source.Count);
        }

        /// <summary>
        /// Очистка графика.
        /// </summary>
        public void Clear()
        {
            // Only the stored records are dropped; the visible page is rebuilt only through
            // ScrollVmScrolled.
            source.Clear();
            ScrollViewModel.Update(source.Count);
        }

        /// <summary>
        /// Экземпляр класса для отображения графика.
        /// </summary>
        public ChartScrollViewModel ScrollViewModel
        {
            get { return scrollVm; }
        }

        /// <summary>
        /// Временной отрезок области отображения графика.
        /// </summary>
        public string BeginPartTimeStamp
        {
            get { return beginPartTimeStamp; }
            // The setter raises no notification; ScrollVmSlide raises it after both labels are
            // set.
            private set { beginPartTimeStamp = value; }
        }

        /// <summary>
        /// Временной отрезок области отображения графика.
        /// </summary>
        public string EndPartTimeStamp
        {
            get { return endPartTimeStamp; }
            // Like BeginPartTimeStamp, it is written and announced only by ScrollVmSlide.
            private set { endPartTimeStamp = value; }
        }
    }
}
