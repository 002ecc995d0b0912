/*
 * Holds six bindable address bytes and packs them big-endian into a pair: Data0–Data1 form the low
 * 16 bits of First and Data2–Data5 fill Second, so bytes 01 02 03 04 05 06 give First 0x0102 and
 * Second 0x03040506.
 */
using Valbetra.Uvc.Core.Containers;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class MacAddressViewModel : ViewModelLocal
	{
		private byte data0;
		private byte data1;
		private byte data2;
		private byte data3;
		private byte data4;
		private byte data5;

		public byte Data0
		{
			get { return data0; }
			set
			{
				data0 = value;
				RaisePropertyChanged("Data0");
			}
		}

		public byte Data1
		{
			get { return data1; }
			set
			{
				data1 = value;
				RaisePropertyChanged("Data1");
			}
		}

		public byte Data2
		{
			get { return data2; }
			set
			{
				data2 = value;
				RaisePropertyChanged("Data2");
			}
		}

		public byte Data3
		{
			get { return data3; }
			set
			{
				data3 = value;
				RaisePropertyChanged("Data3");
			}
		}

		public byte Data4
		{
			get { return data4; }
			set
			{
				data4 = value;
				RaisePropertyChanged("Data4");
			}
		}

		public byte Data5
		{
			get { return data5; }
			set
			{
				data5 = value;
				RaisePropertyChanged("Data5");
			}
		}

		public Pair<uint, uint> GetValue()
		{
			return new Pair<uint, uint>
			{
				Second = ((uint)data2 << 24) | ((uint)data3 << 16) | ((uint)data4 << 8) | data5,
				First = ((uint)data0 << 8) | data1
			};
		}
		
		/// <summary>
		/// Reverses GetValue, ignoring the upper 16 bits of First, and raises six change
		/// notifications with Data2 to Data5 first.
		/// </summary>
		public void SetValue(Pair<uint, uint> data)
		{
			// Shifting by 24 leaves only the top byte, so no mask is needed.
			Data2 = (byte)(data.Second >> 24);
			Data3 = (byte)(data.Second >> 16 & 0xFF);
			Data4 = (byte)(data.Second >> 8 & 0xFF);
			Data5 = (byte)(data.Second & 0xFF);
			Data0 = (byte)(data.First >> 8 & 0xFF);
			Data1 = (byte)(data.First & 0xFF);
		}
	}
}
