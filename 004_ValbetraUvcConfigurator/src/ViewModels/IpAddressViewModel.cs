namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// VM для IP адреса
    /// </summary>
    public class IpAddressViewModel : ViewModelLocal
    {
        /// <summary>
        /// 11111111 xxxxxxxx xxxxxxxx xxxxxxxx IP address
        /// </summary>
        private byte data0;
        /// <summary>
        /// Гетер и сетер для старшего байта адреса
        /// </summary>
        public byte Data0
        {
            get { return data0; }
            set { data0 = value; RaisePropertyChanged("Data0"); }
        }

        /// <summary>
        /// xxxxxxxx 11111111 xxxxxxxx xxxxxxxx IP address
        /// </summary>
        private byte data1;
        /// <summary>
        /// Гетер и сетер следующего за старшим байтом адреса
        /// </summary>
        public byte Data1
        {
            get { return data1; }
            set { data1 = value; RaisePropertyChanged("Data1"); }
        }

        /// <summary>
        /// xxxxxxxx xxxxxxxx 11111111 xxxxxxxx IP address
        /// </summary>
        private byte data2;
        /// <summary>
        /// Гетер и сетер предпоследнего байта адреса
        /// </summary>
        public byte Data2
        {
            get { return data2; }
            set { data2 = value; RaisePropertyChanged("Data2"); }
        }

        /// <summary>
        /// xxxxxxxx xxxxxxxx xxxxxxxx 11111111 IP address
        /// </summary>
        private byte data3;
        /// <summary>
        /// Гетер и сетер для младшего байта адреса
        /// </summary>
        public byte Data3
        {
            get { return data3; }
            set { data3 = value; RaisePropertyChanged("Data3"); }
        }

        /// <summary>
        /// Packs the four bytes big-endian, with Data0 as the most significant. For example,
        /// 192,168,1,10 gives 0xC0A8010A.
        /// </summary>
        public uint GetValue()
        {
            return ((uint)Data0 << 24) | ((uint)Data1 << 16) | ((uint)Data2 << 8) | Data3;
        }

        /// <summary>
        /// This is the inverse of GetValue. Each assignment raises its own PropertyChanged, so
        /// bindings refresh four times.
        /// </summary>
        public void SetValue(uint val)
        {
            Data0 = (byte)(val >> 24);
            Data1 = (byte)((val >> 16) & 0xff);
            Data2 = (byte)((val >> 8) & 0xff);
            Data3 = (byte)(val & 0xff);
        }
    }
}
