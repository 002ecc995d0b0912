/*
 * Holds the state for a main window that binds to it through INotifyPropertyChanged: connection,
 * end and result flags, a detected version, a path, info text and colours, and step counters. Each
 * setter raises PropertyChanged for its own name, and some also raise it for derived read-only
 * properties (Steps, StrVersion, CurrVersion), so bound text built from them refreshes too.
 * Localized strings come from resLang.message, indexed by the language number passed to the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace EltaNia.ViewModels
{
	public class MainViewModel : INotifyPropertyChanged
	{
		public float MIN_VERSION_WITH_PATCH = 2.65f;
		public float CURRENT_VERSION_WITH_PATCH = 2.68f;
		public string CURRENT_VERSION_WITH_PATCH_STR = "";

		private bool isconnected;
		private bool isend;
		private bool result;

		private float fversion = -1;
		private string path = "";
		private string info = "";
		private Brush infoColor = Brushes.White;
		private int ilang = 0;
		public event PropertyChangedEventHandler PropertyChanged;

		public MainViewModel(int lang)
        {
			// Formats with two decimals and then swaps any comma for a dot, so a culture with a
			// comma decimal separator still gives "2.68".
			CURRENT_VERSION_WITH_PATCH_STR = String.Format("{0:F2}", CURRENT_VERSION_WITH_PATCH).Replace(",", ".");
			ilang = lang;
        }

		public bool IsConnected {
			get {
				return isconnected;
			}
			set {
				isconnected = value;
				OnPropertyChanged("IsConnected");
			}
		}

		public bool IsEnd {
			get {
				return isend;
			}
			set {
				isend = value;
				OnPropertyChanged("IsEnd");
			}
		}

		public bool Result {
			get {
				return result;
			}
			set {
				result = value;
				OnPropertyChanged("Result");
			}
		}
		public string strFinish {
            get
            {
				return resLang.message[ilang, 23];
			}
				
		}

		/// <summary>
		/// StrVersion and CurrVersion are both computed from this value, so they are notified as
		/// well.
		/// </summary>
		public float fVersion {
			get {
				return fversion;
			}
			set {
				fversion = value;
				OnPropertyChanged("fVersion");
				OnPropertyChanged("StrVersion");
				OnPropertyChanged("CurrVersion");
			}
		}


		public string Path {
			get {
				return path;
			}
			set {
				path = value;
				OnPropertyChanged("Path");
			}
		}

		private int allSteps = 0;

		/// <summary>
		/// Raises "Steps" instead of its own name because the bound text is the formatted Steps
		/// string.
		/// </summary>
		public int AllSteps {
			get {
				return allSteps;
			}

			set {
				allSteps = value;
				OnPropertyChanged("Steps");
			}
		}

		private int currentSteps = 0;

		public int CurrentSteps {
			get {
				return currentSteps;
			}

			set {
				currentSteps = value;
				OnPropertyChanged("Steps");
			}
		}

		public string Steps {
			get {
				// Stays empty until both counters are non-zero; otherwise 3 and 10 fill the two
				// placeholders of the localized format.
				if (allSteps == 0 || currentSteps == 0) {
					return "";
				}
				return String.Format(resLang.message[ilang, 21], CurrentSteps, AllSteps);
			}
		}

		public string Info {
			get {
				return info;
			}
			set {
				info = value;
				OnPropertyChanged("Info");
			}
		}

		public string StrVersion {
			get {
				// -1 means no version is known. Above 9 shows the installation label. Otherwise
				// the value is formatted in en-US, so 2.5 gives "2.50".
				if (fVersion != -1) {
					if (fVersion > 9)
						return "Installation " + CURRENT_VERSION_WITH_PATCH_STR; 
					else
						return String.Format(System.Globalization.CultureInfo.CreateSpecificCulture("en-US"), "{0:0.00#}", fVersion);

				} else {
					return resLang.message[ilang, 19];
				}
			}
		}

		public string CurrVersion {
			get {
				return resLang.message[ilang, 7] + "\r\n" + StrVersion;
			}
		}

		public event Action UpdateView;

		private void RaiseUpdateView()
		{ var handler = UpdateView;
			if (handler != null)
				handler();
		}

		protected void OnPropertyChanged(string name)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) {
				handler(this, new PropertyChangedEventArgs(name));
			}
		}

		private Brush progressColor;

		public Brush ProgressColor {
			get {
				return progressColor;
			}
			set {
				progressColor = value;
				OnPropertyChanged("ProgressColor");
			}
		}
		public Brush InfoColor {
			get {
				return infoColor;
			}
			set {
				infoColor = value;
				OnPropertyChanged("InfoColor");
			}
		}
	}
}
